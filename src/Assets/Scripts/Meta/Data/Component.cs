/*
 * Attribute that assigns Entitas components to the pool named "Game".
 */
using Entitas;
using Entitas.CodeGenerator;
using UnityEngine;

public class GameAttribute : PoolAttribute
{
    public GameAttribute() : base("Game")
    {
    }
}
