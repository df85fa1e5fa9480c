using System.Diagnostics.CodeAnalysis;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public abstract class FakePropertyTool : ToolBase
    {
        private readonly Dictionary<string, FakeProperty> _fakeProperty = new Dictionary<string, FakeProperty>();

        [Serializable]
        private class FakeProperty
        {
            public FakeProperty(Type type, object value)
            {
                PropertyTypeToString = type.AssemblyQualifiedName;
                Value = value;
            }

            internal string? PropertyTypeToString { set; get; }

            public Type PropertyType => Type.GetType(PropertyTypeToString ?? "") ?? typeof(object);

            public object? Value { set; get; }
        }

        public FakePropertyTool(string? name = null) : base(name)
        {
        }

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

        public bool AddFakeProperty(string name, Type type)
        {
            if (_fakeProperty.ContainsKey(name))
                return false;
            _fakeProperty[name] = new FakeProperty(type, GetDefault(type));
            return true;
        }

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

        public bool AddFakeProperty(string name, object value)
        {
            if (_fakeProperty.ContainsKey(name))
                return false;
            _fakeProperty[name] = new FakeProperty(value.GetType(), value);
            return true;
        }

        public void RemoveFakeProperty(string name)
        {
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
        public bool ChangeKey(string oldKey, string newKey)
        {
            if (!_fakeProperty.Remove(oldKey, out FakeProperty? value))
                return false;
            _fakeProperty[newKey] = value;
            return true;
        }
    }
}
