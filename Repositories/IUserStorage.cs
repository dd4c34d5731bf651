using System.Collections.Generic;
using DalmeVel.Models;

namespace Repositories
{
    public interface IUserStorage
    {
        List<User> GetAllUsers();
        /// <summary>
        /// Returns null when no user has this login name.
        /// </summary>
        User GetUserByLoginName(string loginName);
        bool Create(User user);
        bool Update(User user);
        /// <summary>
        /// The implementation treats this argument as a login name, not an ID.
        /// </summary>
        bool Delete(string id);
    }
}
