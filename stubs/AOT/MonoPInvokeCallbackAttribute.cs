// Stand-in for Mono/IL2CPP's AOT.MonoPInvokeCallbackAttribute: marks static methods handed to native code.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
