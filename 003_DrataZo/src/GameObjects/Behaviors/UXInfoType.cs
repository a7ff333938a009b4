/*
 * Eight categories with implicit values, from Block as zero to Function as seven.
 */
using System;

namespace DrataZo.GameObjects.Behaviors
{
    public enum UXInfoType
    {
        Block,
        Condition,
        Persistent,
        Action,
        Network,
        NetworkPlaystogether,
        Custom,
        Function
    }
}
