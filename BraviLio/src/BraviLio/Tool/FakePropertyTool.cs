/*
 * Lets a tool carry properties defined at run time. Each property is an entry in one dictionary
 * keyed by name, storing the type's assembly-qualified name and a boxed value. AddInput and
 * AddOutput add a property and a ToolPin whose name and path both equal the key, so pin paths act
 * as lookup keys. Inputs and outputs share the dictionary, so a name is unique across both.
 * GetCSharpTypeName renders stored types as C# source text.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public abstract class FakePropertyTool : ToolBase
    {
        /// <summary>
        /// This is the one store for every input and output value, keyed by name, which is also the
        /// pin Path.
        /// </summary>
        private readonly Dictionary<string, FakeProperty> _fakeProperty = new Dictionary<string, FakeProperty>();

        /// <summary>
        /// The type is kept as an assembly-qualified name string rather than as a Type, and is
        /// resolved again on each read.
        /// </summary>
        [Serializable]
        private class FakeProperty
        {
            public FakeProperty(Type type, object value)
            {
                PropertyTypeToString = type.AssemblyQualifiedName;
                Value = value;
            }

            internal string? PropertyTypeToString { set; get; }

            /// <summary>
            /// If the stored name cannot be resolved, the type falls back to typeof(object).
            /// </summary>
            public Type PropertyType => Type.GetType(PropertyTypeToString ?? "") ?? typeof(object);

            public object? Value { set; get; }
        }

        public FakePropertyTool(string? name = null) : base(name)
        {
        }

        /// <summary>
        /// Value types get a default instance (int gives 0), and null is returned if Activator
        /// throws. Reference types always get null.
        /// </summary>
        private static object? GetDefault(Type type)
        {
            if (type.IsValueType)
            {
                object? o;
                try
                {
                    o = Activator.CreateInstance(type);
                }
                catch
                {
                    o = null;
                }
                return o;
            }
            return null;
        }

        /// <summary>
        /// The type as the generated script source writes it, e.g.
        /// System.Collections.Generic.List&lt;System.Int32&gt; for a List&lt;int&gt; pin.
        /// </summary>
        protected static string GetCSharpTypeName(Type type)
        {
            // Arrays are handled as the element name plus rank-1 commas, so int[,] becomes
            // System.Int32[,].
            if (type.IsArray)
                return GetCSharpTypeName(type.GetElementType()!) + "[" + new string(',', type.GetArrayRank() - 1) + "]";
            // Nested types use '+' in FullName, which becomes '.' here, so Outer+Inner becomes
            // Outer.Inner.
            if (!type.IsGenericType)
                return (type.FullName ?? type.Name).Replace('+', '.');
            var args = type.GetGenericArguments();
            // The definition's name is split on '+' so each nesting level can carry its own
            // backtick arity.
            var parts = (type.GetGenericTypeDefinition().FullName ?? type.Name).Split('+');
            var sb = new StringBuilder();
            int argIndex = 0;
            for (int p = 0; p < parts.Length; ++p)
            {
                if (p > 0) sb.Append('.');
                var part = parts[p];
                // For "Dictionary`2", tick points at the backtick, the name part is Dictionary and
                // count is 2.
                int tick = part.IndexOf('`');
                if (tick < 0)
                {
                    sb.Append(part);
                    continue;
                }
                sb.Append(part, 0, tick);
                int count = int.Parse(part.Substring(tick + 1));
                sb.Append('<');
                // GetGenericArguments lists the arguments of all levels, outer first, so argIndex
                // keeps moving forward across parts. Dictionary<string,int> becomes
                // System.Collections.Generic.Dictionary<System.String, System.Int32>.
                for (int k = 0; k < count && argIndex < args.Length; ++k)
                {
                    if (k > 0) sb.Append(", ");
                    sb.Append(GetCSharpTypeName(args[argIndex++]));
                }
                sb.Append('>');
            }
            return sb.ToString();
        }

        /// <summary>
        /// On a duplicate name this returns false and leaves the existing entry, including its
        /// value, untouched.
        /// </summary>
        public bool AddFakeProperty(string name, Type type)
        {
            if (_fakeProperty.ContainsKey(name))
                return false;
            _fakeProperty[name] = new FakeProperty(type, GetDefault(type));
            return true;
        }

        /// <summary>
        /// This returns true for any existing name, even when nothing changes. The value is reset
        /// to the new type's default only when the type name actually differs.
        /// </summary>
        public bool ChangePropertyType(string name, Type type)
        {
            if (!_fakeProperty.ContainsKey(name))
                return false;
            string? typeName = _fakeProperty[name].PropertyTypeToString;
            if (typeName != null && !typeName.Equals(type.AssemblyQualifiedName))
            {
                _fakeProperty[name].PropertyTypeToString = type.AssemblyQualifiedName;
                _fakeProperty[name].Value = GetDefault(type);
            }
            return true;
        }

        public bool ContainProperty(string name)
        {
            return _fakeProperty.ContainsKey(name);
        }

        /// <summary>
        /// The stored type is the runtime type of value, so a null value throws.
        /// </summary>
        public bool AddFakeProperty(string name, object value)
        {
            if (_fakeProperty.ContainsKey(name))
                return false;
            _fakeProperty[name] = new FakeProperty(value.GetType(), value);
            return true;
        }

        public void RemoveFakeProperty(string name)
        {
            // Removing a missing name has no effect.
            _fakeProperty.Remove(name);
        }

        [return: MaybeNull]
        public Type GetTypeForFakeProperty(string name)
        {
            if (_fakeProperty.ContainsKey(name))
                return _fakeProperty[name].PropertyType;

            return null;
        }

        [return: MaybeNull]
        public object GetValueForFakeProperty(string name)
        {
            if (_fakeProperty.ContainsKey(name))
                return _fakeProperty[name].Value;

            return null;
        }

        /// <summary>
        /// No check is made that value matches the stored type.
        /// </summary>
        public bool SetValueForFakeProperty(string name, object value)
        {
            if (_fakeProperty.ContainsKey(name))
            {
                _fakeProperty[name].Value = value;
                return true;
            }
            return false;
        }

        public bool AddInput(string name, object value)
        {
            // A pin is added only when the property is new, so a duplicate name never gets a
            // second pin.
            if (AddFakeProperty(name, value))
            {
                InputPins.Add(new ToolPin(name, name));
                return true;
            }
            return false;
        }

        public bool AddInput(string name, Type type)
        {
            if (AddFakeProperty(name, type))
            {
                InputPins.Add(new ToolPin(name, name));
                return true;
            }
            return false;
        }

        /// <summary>
        /// This removes the property and every input pin whose Path equals the given path.
        /// </summary>
        public void RemoveInput(string path)
        {
            RemoveFakeProperty(path);

            InputPins.RemoveAll((x) => x.Path.Equals(path));
        }

        public bool AddOutput(string name, object value)
        {
            if (AddFakeProperty(name, value))
            {
                OutputPins.Add(new ToolPin(name, name));
                return true;
            }
            return false;
        }

        public bool AddOutput(string name, Type type)
        {
            if (AddFakeProperty(name, type))
            {
                OutputPins.Add(new ToolPin(name, name));
                return true;
            }
            return false;
        }

        public void RemoveOutput(string path)
        {
            RemoveFakeProperty(path);
            OutputPins.RemoveAll((pin) => pin.Path.Equals(path));
        }
        /// <summary>
        /// Any entry already under newKey is overwritten. Pins are not touched here.
        /// </summary>
        public bool ChangeKey(string oldKey, string newKey)
        {
            if (!_fakeProperty.Remove(oldKey, out FakeProperty? value))
                return false;
            _fakeProperty[newKey] = value;
            return true;
        }
    }
}
