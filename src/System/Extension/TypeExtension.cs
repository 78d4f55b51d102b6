/*
 * Reflection helpers that classify types, walk their base types and interfaces, find collection
 * element and member types, locate attributes, and print types in C#-like generic syntax.
 * IsCollection and GetCollectionElementType both build on EnumBaseTypes. GetCollectionElementType
 * recurses through IsCollection on each base type or interface until one yields an element type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

namespace System.Extension
{
    public static class TypeExtension
    {
        /// <summary>
        /// True when type can be assigned to any of the given types, for example when one of them
        /// is a base class of type or an interface it implements.
        /// </summary>
        public static bool IsAnyOf(this Type type, params Type[] others)
        {
            foreach (var item in others)
            {
                if (item.IsAssignableFrom(type))
                    return true;
            }

            return false;
        }

        public static bool IsSimple(this Type type)
        {
            // Covers primitives (which already include bool and char), numeric types such as
            // decimal, enums, string, Guid and DateTime.
            return type.IsPrimitive || type.IsNumeric() || type.IsEnum || type == (typeof(string)) || type == (typeof(Guid)) || type == (typeof(bool)) || type == (typeof(DateTime));
        }

        public static bool IsInteger(this Type type)
        {
            // char counts as an integer type here.
            return type == typeof(byte) || type == typeof(short) || type == typeof(int) || type == typeof(long) || type == typeof(char) || type == typeof(ushort) || type == typeof(uint) || type == typeof(ulong) || type == typeof(sbyte);
        }

        public static bool IsReal(this Type type)
        {
            return type == typeof(decimal) || type == typeof(double) || type == typeof(float);
        }

        public static bool IsNumeric(this Type type)
        {
            return type.IsInteger() || type.IsReal();
        }

        /// <summary>
        /// Null gives false; arrays, non-generic ICollection and types that are or implement
        /// ICollection&lt;T&gt; are accepted.
        /// </summary>
        public static bool IsCollection(this Type type)
        {
            if (type == null)
                return false;

            // The generic test includes the type itself, so ICollection<T> alone is accepted.
            return type.IsArray || typeof(Collections.ICollection).IsAssignableFrom(type) || type.EnumBaseTypes(true).Any(a => a.IsGenericType && a.GetGenericTypeDefinition() == typeof(Collections.Generic.ICollection<>));
        }

        public static IEnumerable<Type> EnumBaseTypes(this Type type)
        {
            return type.EnumBaseTypes(false);
        }
        /// <summary>
        /// Yields the type first when asked, then its base class chain up to object, then every
        /// interface it implements; for an interface type the chain is empty.
        /// </summary>
        public static IEnumerable<Type> EnumBaseTypes(this Type type, bool includeMainType)
        {
            if (includeMainType)
                yield return type;

            var curType = type;
            while (curType.BaseType != null)
            {
                yield return curType.BaseType;
                curType = curType.BaseType;
            }

            foreach (var item in type.GetInterfaces())
            {
                yield return item;
            }
        }

        /// <summary>
        /// Tries arrays, then the first type argument of any generic type, then the type of a
        /// member named Item, then any base type or interface that is a collection; returns null if
        /// none applies. Example: Dictionary&lt;string,int&gt; gives string, and int[] gives int.
        /// </summary>
        public static Type GetCollectionElementType(this Type collectionType)
        {
            if (collectionType.IsArray)
                return collectionType.GetElementType();

            if (collectionType.IsGenericType)
                return collectionType.GetGenericArguments()[0];

            // Indexers are exposed as a property named Item, so this reads an indexer's return
            // type.
            var itemType = collectionType.GetPropertyType("Item");
            if(itemType != null)
                return itemType;

            foreach (var item in collectionType.EnumBaseTypes(false))
            {
                if(item.IsCollection())
                    return item.GetCollectionElementType();
            }

            return null;
        }

        public static Type GetPropertyType(this Type type, string propertyName)
        {
            // Null when no such field or property exists.
            return type.GetPropertyMemberInfo(propertyName).GetMemberType();
        }

        public static MemberInfo GetPropertyMemberInfo(this Type type, string propertyName)
        {
            // Looks at instance members only, public or not, matched ignoring case; a field wins
            // over a property of the same name.
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;

            var member = type.GetField(propertyName, flags);
            if (member != null)
                return member;

            // Overloaded indexers share one name, so the first property with the name is taken.
            var property = type.GetProperties(flags).FirstOrDefault(a => string.Equals(a.Name, propertyName, StringComparison.OrdinalIgnoreCase));
            if (property != null)
                return property;

            return null;
        }

        public static Type GetMemberType(this MemberInfo memberInfo)
        {
            if (memberInfo == null)
                return null;

            // Type members return themselves, which lets FindAttribute tell a type from a field or
            // property; other member kinds give null.
            switch (memberInfo.MemberType)
            {
                case MemberTypes.TypeInfo:
                case MemberTypes.NestedType:
                    return (Type)memberInfo;
                case MemberTypes.Field:
                    return ((FieldInfo)memberInfo).FieldType;
                case MemberTypes.Property:
                    return ((PropertyInfo)memberInfo).PropertyType;
            }
            return null;
        }

        /// <summary>
        /// Looks on the member first, inherited attributes included. For a field or property it
        /// then searches the member's type by the same rule, and for a type it searches that type's
        /// interfaces, returning the first match found or null.
        /// </summary>
        public static T FindAttribute<T>(this MemberInfo memberInfo)
             where T : Attribute
        {
            var attrs = memberInfo.GetCustomAttributes(typeof(T), true);
            if (attrs != null && attrs.Length > 0)
                return (T)attrs[0];

            var memberType = memberInfo.GetMemberType();
            if (memberType != null)
            {
                if (memberType != memberInfo)
                    return FindAttribute<T>(memberType);
                else
                {
                    foreach (var type in memberType.GetInterfaces())
                    {
                        var attr = type.FindAttribute<T>();
                        if (attr != null)
                            return attr;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Example: Dictionary&lt;string, int[]&gt; formats as
        /// System.Collections.Generic.Dictionary&lt;System.String,System.Int32[]&gt;, with no
        /// spaces after the commas.
        /// </summary>
        public static string Format(this Type type)
        {
            var builder = new StringBuilder();
            Format(type, builder);
            return builder.ToString();
        }

        private static void Format(Type type, StringBuilder builder)
        {
            if (type.IsGenericType)
            {
                var name = type.GetGenericTypeDefinition().FullName;
                // Drops every arity mark (a backtick and its digits), so nested type names stay.
                builder.Append(Text.RegularExpressions.Regex.Replace(name, "`[0-9]+", ""));

                builder.Append('<');
                var args = type.GetGenericArguments();
                for (int i = 0; i < args.Length; i++)
                {
                    if(i > 0)
                        builder.Append(',');

                    Format(args[i], builder);
                }
                builder.Append('>');
                return;
            }
            // Arrays format their element type, so an array of a generic type keeps the brackets.
            if (type.IsArray)
            {
                Format(type.GetElementType(), builder);
                // Appends rank minus one commas, so a two-dimensional array gets [,].
                builder.Append('[').Append(',', type.GetArrayRank() - 1).Append(']');
                return;
            }

            builder.Append(type.FullName);
        }
    }
}
