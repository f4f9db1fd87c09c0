// Stand-in for StrangeIoC (not served by any registry): the [Inject] and [PostConstruct] attributes.
// They live in the global namespace so that `[Inject]` resolves in every file, whatever its using lines.
using System;

/// <summary>Marks a property or field that the injector fills from the injection binder;
/// <c>[Inject(name)]</c> takes the binding bound under that name (any object: an enum value, a string, a ContextKeys value).</summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class InjectAttribute : Attribute
{
    public InjectAttribute() { }
    public InjectAttribute(object name) { this.name = name; }
    public object name { get; set; }
}

/// <summary>Marks a method that the injector calls once all [Inject] members of the object are set.</summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
public class PostConstructAttribute : Attribute
{
}
