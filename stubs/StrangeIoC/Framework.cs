// Stand-in for StrangeIoC (not served by any registry): strange.framework.api, the base interfaces of binders and bindings.
using System;

namespace strange.framework.api
{
    /// <summary>A binding: keys bound (under an optional name) to a value.</summary>
    public interface IBinding
    {
        object value { get; }
        object name { get; }
    }

    /// <summary>A binder holds bindings.</summary>
    public interface IBinder
    {
    }

    /// <summary>Something that hands out instances by type.</summary>
    public interface IInstanceProvider
    {
        T GetInstance<T>();
        object GetInstance(Type key);
    }
}
