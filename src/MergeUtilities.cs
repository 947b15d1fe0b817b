/*
 * Reflection helpers that compare two objects of the same type property by property, looking
 * properties up by name. They copy differing values onto the base object or null out values that
 * match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DalleRio.Application.Menu
{
	internal static class MergeUtilities
	{
		/// <summary>
		/// Example: base Price 5 and sub Price 7 gives base Price 7. A null sub value never clears
		/// the base value.
		/// </summary>
		internal static void OverrideIfNotEqual<T>( this T baseObject, T subObject, params string[] propertyNames )
		{
			foreach( var propertyName in propertyNames )
			{
				var baseValue = baseObject.GetPropertyValue<T, object>( propertyName );
				var subValue = subObject.GetPropertyValue<T, object>( propertyName );

				if( subValue.IsNotNull() && !subValue.Equals( baseValue ) )
				{
					baseObject.SetPropertyValue( propertyName, subValue );
				}
			}
		}

		/// <summary>
		/// Nulls each listed base property that equals the sub value, which leaves only the
		/// differences. Equals falls back to reference equality for types that don't override it.
		/// </summary>
		internal static void SetNullIfEqual<T>( this T baseObject, T subObject, params string[] propertyNames )
		{
			foreach( var propertyName in propertyNames )
			{
				var baseValue = baseObject.GetPropertyValue<T, object>( propertyName );
				var subValue = subObject.GetPropertyValue<T, object>( propertyName );

				if( baseValue.IsNotNull() && baseValue.Equals( subValue ) )
				{
					baseObject.SetPropertyValueAsNull( propertyName );
				}
			}
		}

		internal static void SetPropertiesNullIfEqual<T>( T baseObject, T subObject )
		{
			// Properties come from the runtime type of baseObject, not from T.
			var properties = baseObject.GetType().GetProperties( BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy );

			foreach( var info in properties )
			{
				var baseValue = baseObject.GetPropertyValue<T, object>( info.Name );
				var subValue = subObject.GetPropertyValue<T, object>( info.Name );

				if( baseValue.IsNotNull() && baseValue.Equals( subValue ) )
				{
					baseObject.SetPropertyValueAsNull( info.Name );
				}
			}
		}

		/// <summary>
		/// Returns true when the type has no nullable properties at all.
		/// </summary>
		internal static bool AllNullablePropertiesAreNull<T>( this T obj )
		{
			var properties = obj.GetType().GetProperties( BindingFlags.Public | BindingFlags.Instance );
			var nullableProperties = properties.Where( i => i.PropertyType.IsNullable() ).Select( j => j.Name ).ToArray();

			return AllPropertiesAreNull( obj, nullableProperties );
		}

		internal static bool AllPropertiesAreNull<T>( T obj, params string[] propertyNames )
		{
			foreach( var propertyName in propertyNames )
			{
				if( obj.GetPropertyValue<T, object>( propertyName ).IsNotNull() )
					return false;
			}

			return true;
		}

		/// <summary>
		/// Removes null entries before handing the list to AnyAsListOrNull.
		/// </summary>
		internal static List<T> CleanMergedList<T>( this IEnumerable<T> list )
			=> list.Where( i => i.IsNotNull() ).AnyAsListOrNull()!;
	}
}
