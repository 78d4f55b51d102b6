/*
 * Attributes that carry a command's name and description for a method, and an argument's name,
 * description, default and optionality for a parameter.
 */
using System;

namespace Mirelio.Nodes
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public class CommandArgumentAttribute : System.Attribute
    {
        /// <summary>
        /// Stays null until Optional is assigned, so IsOptionalSet can tell an explicit false from
        /// no setting.
        /// </summary>
        protected bool? _optional;

        public CommandArgumentAttribute()
        {

        }

        public CommandArgumentAttribute(bool optional)
        {
            Optional = optional;
        }

        public CommandArgumentAttribute(bool optional, object defaultValue)
        {
            Optional = optional;
            Default = defaultValue;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public object Default { get; set; }
        public bool IsOptionalSet { get { return _optional.HasValue; } }
        /// <summary>
        /// Reads false when never set.
        /// </summary>
        public bool Optional { get { return _optional.HasValue && _optional.Value; } set { _optional = value; } }
    }


    /// <summary>
    /// Name stays null when the parameterless constructor is used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : System.Attribute
    {
        public CommandAttribute()
        {

        }

        public CommandAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public string Description { get; set; }
    }
}
