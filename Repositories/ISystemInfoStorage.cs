/*
 * Contract for reading, creating, updating and deleting SystemInfo data.
 */
using DalmeVel.Models;

namespace Repositories
{
    public interface ISystemInfoStorage
    {
        SystemInfo GetSystemInfo();
        bool Create(SystemInfo systemInfo);
        bool Update();
        bool Delete();
    }
}
