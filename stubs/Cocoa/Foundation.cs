// Stand-in for Xamarin.Mac's Foundation (Cocoa, the host program: absent here).
// Only the members that the program calls, and what the start needs to play Cocoa's part.
using System;

namespace Foundation
{
    public class NSObject : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class NSDictionary : NSObject
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class OutletAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ActionAttribute : Attribute
    {
        public ActionAttribute(string selector)
        {
            Selector = selector;
        }

        public string Selector { get; }
    }
}
