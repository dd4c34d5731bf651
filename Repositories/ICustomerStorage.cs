using System.Collections.Generic;
using DalmeVel.Models;

namespace Repositories
{
    /// <summary>
    /// Customer的存取接口
    /// </summary>
    public interface ICustomerStorage
    {
        /// <summary>
        /// 获取所有客户
        /// </summary>
        List<Customer> GetAllCustomers();
        /// <summary>
        /// 根据主键获取客户
        /// </summary>
        /// <param name="id">主键</param>
        Customer GetCustomerByID(string id);
        /// <summary>
        /// 创建客户
        /// </summary>
        /// <param name="customer"></param>
        /// <returns></returns>
        bool Create(Customer customer);
        /// <summary>
        /// 更新客户
        /// </summary>
        /// <param name="customer"></param>
        /// <returns></returns>
        bool Update(Customer customer);
        /// <summary>
        /// 删除客户
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool Delete(string id);
    }
}
