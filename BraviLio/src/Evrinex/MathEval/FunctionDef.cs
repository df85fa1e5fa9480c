using System;

namespace Evrinex.MathEval
{
    //=====================================================================================
    // One signature of a function: name, argument types, return type and argument
    // count (-1 = any number of arguments, at least one).
    //=====================================================================================
    public class FunctionDef
    {
        public string Name { get; }

        public Type[] ArgTypes { get; }

        public Type ReturnType { get; }

        public int ArgCount { get; }

        public FunctionDef(string name, Type[] argTypes, Type returnType, int argCount)
        {
            Name = name;
            ArgTypes = argTypes;
            ReturnType = returnType;
            ArgCount = argCount;
        }
    }
}
