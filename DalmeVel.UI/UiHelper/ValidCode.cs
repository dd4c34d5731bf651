/*
 * Makes a numeric captcha: the constructor fixes a random digit string in CheckCode, and
 * CreateCheckCodeImage draws that same string into a PNG with noise lines, so for one instance the
 * text to compare against and the picture shown always match. One static Random serves every
 * instance and both steps.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DalmeVel.UI.UiHelper
{
    /// <summary>
    /// 图片验证码：生成随机验证码和画有验证码的图片
    /// </summary>
    public class ValidCode
    {
        /// <summary>
        /// 验证码字符类型
        /// </summary>
        public enum CodeType
        {
            /// <summary>
            /// 纯数字
            /// </summary>
            Numbers
        }

        /// <summary>
        /// Static, so instances created in quick succession don't each take a new time-based seed
        /// and produce the same code.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// 验证码文本
        /// </summary>
        public string CheckCode { get; private set; }

        /// <summary>
        /// 生成指定长度的验证码
        /// </summary>
        /// <param name="length">位数</param>
        /// <param name="codeType">字符类型</param>
        public ValidCode(int length, CodeType codeType)
        {
            char[] code = new char[length];
            for (int i = 0; i < length; i++)
            {
                // random.Next(10) yields 0 to 9, so '0' + 7 becomes the character '7'.
                code[i] = (char)('0' + random.Next(10));
            }
            CheckCode = new string(code);
        }

        /// <summary>
        /// 生成验证码图片（PNG）
        /// </summary>
        /// <returns>图片数据流，位置在开头</returns>
        public Stream CreateCheckCodeImage()
        {
            // Width gives each digit 20 pixels plus a 10-pixel margin: a 4-digit code makes a
            // 90x32 image.
            using (Bitmap image = new Bitmap(CheckCode.Length * 20 + 10, 32))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font("Arial", 16, FontStyle.Bold | FontStyle.Italic))
            {
                g.Clear(Color.White);
                // 干扰线
                for (int i = 0; i < 6; i++)
                {
                    // Line colour channels fall between 150 and 229, lighter than the 0 to 119
                    // used for digits, so the noise stays fainter than the text.
                    using (Pen pen = new Pen(Color.FromArgb(random.Next(150, 230), random.Next(150, 230), random.Next(150, 230))))
                    {
                        g.DrawLine(pen, random.Next(image.Width), random.Next(image.Height), random.Next(image.Width), random.Next(image.Height));
                    }
                }
                for (int i = 0; i < CheckCode.Length; i++)
                {
                    using (Brush brush = new SolidBrush(Color.FromArgb(random.Next(0, 120), random.Next(0, 120), random.Next(0, 120))))
                    {
                        // Each digit starts 20 pixels right of the one before, beginning at x=5,
                        // with a random vertical offset of 0 to 5 pixels.
                        g.DrawString(CheckCode[i].ToString(), font, brush, 5 + i * 20, random.Next(0, 6));
                    }
                }
                // Drawn to width-1 and height-1 so the one-pixel border lies inside the bitmap.
                g.DrawRectangle(Pens.Silver, 0, 0, image.Width - 1, image.Height - 1);

                // The stream is outside the using blocks: it outlives the bitmap, and the caller
                // owns and disposes it.
                MemoryStream stream = new MemoryStream();
                image.Save(stream, ImageFormat.Png);
                // Rewound after Save so a reader starts at the first PNG byte.
                stream.Position = 0;
                return stream;
            }
        }
    }
}
