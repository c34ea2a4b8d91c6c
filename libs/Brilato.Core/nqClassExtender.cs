using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;

namespace Brilato.Core
{
    /// <summary>
    /// Builds subtypes at run time that carry extra properties, e.g. to read the members an old
    /// settings file still holds, and copies property values between objects by name.
    /// </summary>
    public static class nqClassExtender
    {
        /// <summary>
        /// Starts a public class <paramref name="typeName"/> derived from
        /// <paramref name="parentType"/> in a new run-time assembly
        /// <paramref name="assemblyName"/>. Add properties with <see cref="AddProperty"/>, then
        /// call CreateType; the type gets a public parameterless constructor that calls the
        /// parent's.
        /// </summary>
        public static TypeBuilder CreateTypeBilder(string typeName, Type parentType, string assemblyName)
        {
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(assemblyName), AssemblyBuilderAccess.Run);
            ModuleBuilder module = assembly.DefineDynamicModule(assemblyName);
            return module.DefineType(typeName, TypeAttributes.Public | TypeAttributes.Class, parentType);
        }

        /// <summary>
        /// Adds a public read-write property <paramref name="propertyName"/> of
        /// <paramref name="propertyType"/>, kept in a private field.
        /// </summary>
        public static void AddProperty(TypeBuilder typeBuilder, string propertyName, Type propertyType)
        {
            FieldBuilder field = typeBuilder.DefineField("m_" + propertyName, propertyType, FieldAttributes.Private);
            PropertyBuilder property = typeBuilder.DefineProperty(propertyName, PropertyAttributes.HasDefault, propertyType, null);
            const MethodAttributes accessorAttributes = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;

            MethodBuilder getter = typeBuilder.DefineMethod("get_" + propertyName, accessorAttributes, propertyType, Type.EmptyTypes);
            ILGenerator il = getter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, field);
            il.Emit(OpCodes.Ret);

            MethodBuilder setter = typeBuilder.DefineMethod("set_" + propertyName, accessorAttributes, null, new[] { propertyType });
            il = setter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Stfld, field);
            il.Emit(OpCodes.Ret);

            property.SetGetMethod(getter);
            property.SetSetMethod(setter);
        }

        /// <summary>
        /// An action that copies, for each entry of <paramref name="propertyNames"/>, the source
        /// property named by the key to the target property named by the value. The properties
        /// are looked up on <typeparamref name="TSource"/> and <typeparamref name="TTarget"/>, or
        /// on the type <paramref name="typeOverwrite"/> names for the object's run-time type name
        /// (a type built by <see cref="CreateTypeBilder"/>, which the caller only knows by its
        /// parent).
        /// </summary>
        /// <exception cref="MissingMemberException">A named property does not exist or cannot be
        /// read or written.</exception>
        public static Action PropertyCopier<TSource, TTarget>(TSource source, TTarget target, Dictionary<string, string> propertyNames, Dictionary<string, Type> typeOverwrite)
        {
            Type sourceType = TypeOf(source, typeof(TSource), typeOverwrite);
            Type targetType = TypeOf(target, typeof(TTarget), typeOverwrite);
            ParameterExpression sourceParameter = Expression.Parameter(typeof(TSource), "source");
            ParameterExpression targetParameter = Expression.Parameter(typeof(TTarget), "target");
            Expression typedSource = Expression.Convert(sourceParameter, sourceType);
            Expression typedTarget = Expression.Convert(targetParameter, targetType);

            var assignments = new List<Expression>();
            foreach (KeyValuePair<string, string> names in propertyNames)
            {
                PropertyInfo from = sourceType.GetProperty(names.Key, BindingFlags.Instance | BindingFlags.Public);
                PropertyInfo to = targetType.GetProperty(names.Value, BindingFlags.Instance | BindingFlags.Public);
                if (from == null || !from.CanRead)
                {
                    throw new MissingMemberException(sourceType.FullName, names.Key);
                }
                if (to == null || !to.CanWrite)
                {
                    throw new MissingMemberException(targetType.FullName, names.Value);
                }
                Expression value = Expression.Property(typedSource, from);
                if (from.PropertyType != to.PropertyType)
                {
                    value = Expression.Convert(value, to.PropertyType);
                }
                assignments.Add(Expression.Assign(Expression.Property(typedTarget, to), value));
            }

            Action<TSource, TTarget> copy = assignments.Count == 0
                ? (s, t) => { }
                : Expression.Lambda<Action<TSource, TTarget>>(Expression.Block(assignments), sourceParameter, targetParameter).Compile();
            return () => copy(source, target);
        }

        private static Type TypeOf(object instance, Type declared, Dictionary<string, Type> typeOverwrite)
        {
            if (instance != null && typeOverwrite != null && typeOverwrite.TryGetValue(instance.GetType().Name, out Type overwrite))
            {
                return overwrite;
            }
            return instance?.GetType() ?? declared;
        }
    }
}
