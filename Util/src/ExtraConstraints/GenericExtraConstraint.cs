/*
 * Declares two marker attributes that can only be placed on generic type parameters. Neither
 * constructor stores its Type argument, so the attributes carry no data and only tag the
 * parameter.
 */
using System;

namespace ExtraConstraints
{
    [AttributeUsage(AttributeTargets.GenericParameter)]
    public class DelegateConstraintAttribute : Attribute
    {
        public DelegateConstraintAttribute() { }
        public DelegateConstraintAttribute(Type type)
        { }
    }

    /// <summary>
    /// Extra enum constraint for c#, no where E:enum
    /// </summary>
    [AttributeUsage(AttributeTargets.GenericParameter)]
    public class EnumConstraintAttribute : Attribute
    {
        public EnumConstraintAttribute() { }
        public EnumConstraintAttribute(Type type)
        {

        }
    }
}
