/*
 * Entry point that hands one InvoiceExtractionService instance to ServiceBase.Run to host as a
 * service.
 */
using System.ServiceProcess;

namespace MelreMex
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] 
			{ 
				new InvoiceExtractionService() 
			});
        }
    }
}
