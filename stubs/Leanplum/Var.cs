// Stand-in for the Leanplum SDK's variables (LeanplumSDK.Var): a defined variable holds its default value.
using UnityEngine;

namespace LeanplumSDK
{
    public abstract class Var
    {
        protected Var(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public static Var<T> Define<T>(string name, T defaultValue)
        {
            Debug.Log("Leanplum variable " + name + " = " + defaultValue);
            return new Var<T>(name, defaultValue);
        }
    }

    public class Var<T> : Var
    {
        internal Var(string name, T defaultValue)
            : base(name)
        {
            Value = defaultValue;
        }

        public T Value { get; private set; }
    }
}
