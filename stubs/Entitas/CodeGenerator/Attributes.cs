// Stands in for the Entitas 0.3x code generator attributes ([Game] derives from PoolAttribute, [SingleEntity]).
using System;

namespace Entitas.CodeGenerator
{
    public class PoolAttribute : Attribute
    {
        public readonly string poolName;

        public PoolAttribute(string poolName)
        {
            this.poolName = poolName;
        }
    }

    public class SingleEntityAttribute : Attribute
    {
    }
}
