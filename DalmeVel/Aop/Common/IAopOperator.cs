/*
 * Hooks run before and after an intercepted remoting message is processed.
 */
using System.Runtime.Remoting.Messaging;

namespace DalmeVel.Aop.Common
{
    public interface IAopOperator
    {
        void PreProcess(IMessage requestMsg);
        void PostProcess(IMessage requestMsg, IMessage respond);
    }
}
