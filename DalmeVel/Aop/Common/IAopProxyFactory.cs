/*
 * Builds an AOP proxy that wraps a marshal-by-reference object for a given type.
 */
using System;

namespace DalmeVel.Aop.Common
{
    public interface IAopProxyFactory
    {
        AopProxyBase CreateAopProxyInstance(MarshalByRefObject obj, Type type);
    }
}
