/*
 * Base for a RealProxy that wraps a MarshalByRefObject: every call made through the transparent
 * proxy reaches Invoke, which wraps the real call between hooks supplied by a subclass.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace DalmeVel.Aop.Common
{
    /// <summary>
    /// 拦截代理基类：在被代理对象的每次调用前后执行 IAopOperator 的 PreProcess / PostProcess。
    /// </summary>
    public abstract class AopProxyBase : RealProxy, IAopOperator
    {
        /// <summary>
        /// 被代理的对象
        /// </summary>
        private readonly MarshalByRefObject target;

        public AopProxyBase(MarshalByRefObject obj, Type type)
            : base(type)
        {
            this.target = obj;
        }

        public override IMessage Invoke(IMessage msg)
        {
            this.PreProcess(msg);
            // The call runs on the wrapped object; PostProcess then sees both the request and its
            // result before the result goes back to the caller.
            IMethodReturnMessage respond = RemotingServices.ExecuteMessage(this.target, (IMethodCallMessage)msg);
            this.PostProcess(msg, respond);
            return respond;
        }

        public abstract void PreProcess(IMessage requestMsg);

        public abstract void PostProcess(IMessage requestMsg, IMessage respond);
    }
}
