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
        /// Deletes the user with this login name.
        /// </summary>
        bool Delete(string loginName);
    }
}
