// Plain stand-in for Android (Java.Lang, Java.Net), not the real thing: written for this project so
// that the Android head (003) builds and runs off the phone. Only the members 003 uses.
using System;

namespace Java.Lang
{
    /// <summary>Base of every Android object.</summary>
    public class Object : IDisposable
    {
        public Class Class => new Class(GetType());

        public static implicit operator Object(bool value) => new Boolean(value);

        public void Dispose() { }
    }

    public class Class : Object
    {
        internal Class(Type type) { Type = type; }

        internal Type Type { get; }

        public Reflect.Method GetMethod(string name, params Class[] parameterTypes) => new Reflect.Method(name);
    }

    public sealed class Boolean : Object
    {
        internal Boolean(bool value) { Value = value; }

        internal bool Value { get; }

        public static Class Type { get; } = new Class(typeof(bool));
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        private readonly string _name;

        internal Method(string name) { _name = name; }

        /// <summary>
        /// The stand-in's hidden methods all need a system permission that the app doesn't hold.
        /// </summary>
        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            throw new UnauthorizedAccessException(_name + ": neither user nor current process has android.permission.MODIFY_PHONE_STATE.");
        }
    }
}

namespace Java.Net
{
    public class InetAddress : Java.Lang.Object
    {
        private InetAddress(string hostAddress) { HostAddress = hostAddress; }

        public string HostAddress { get; }

        public static InetAddress GetByName(string host) =>
            new InetAddress(System.Net.Dns.GetHostAddresses(host)[0].ToString());
    }
}
