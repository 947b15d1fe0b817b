/*
 * A two-way registry between ComponentTypes values and concrete component classes. It is filled
 * during type initialisation by scanning the IComponent assembly and reading each class's
 * ComponentTypeAttribute. Classes tagged Ignore go into a separate list so the converter can skip
 * them. Types outside the scan are registered on their first lookup by Type.
 */
using DalleRio.Application.Menu.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DalleRio.Application.Menu.Serializers
{
	internal static class ComponentMap
	{
		private static Dictionary<ComponentTypes, Type> Map { get; }
		private static List<Type> IgnoreTypes { get; }

		static ComponentMap()
		{
			Map = new Dictionary<ComponentTypes, Type>();
			IgnoreTypes = new List<Type>();

			// Abstract classes and FilterableComponent are left out of the scan.
			foreach( var type in typeof( IComponent ).Assembly.GetTypes().Where( i => i.IsClass && !i.IsAbstract && typeof( IComponent ).IsAssignableFrom( i ) && i != typeof( FilterableComponent ) ).ToList() )
			{
				AddComponentType( type );
			}
		}

		internal static ComponentTypes GetComponentType( Type componentType )
		{
			if( IgnoreTypes.Contains( componentType ) )
			{
				return ComponentTypes.Ignore;
			}

			foreach( var pair in Map )
			{
				if( pair.Value == componentType )
				{
					return pair.Key;
				}
			}

			return AddComponentType( componentType );
		}

		internal static Type? GetComponentType( ComponentTypes componentType )
		{
			// Returns null for an unregistered id, which the converter reports as a JsonException.
			if( Map.ContainsKey( componentType ) )
				return Map[componentType];

			return null;
		}

		private static ComponentTypes AddComponentType( Type componentType )
		{
			var attribute = componentType.GetCustomAttribute<ComponentTypeAttribute>( true );

			// A scanned class without the attribute makes the static constructor fail, and then
			// every later use of ComponentMap throws TypeInitializationException.
			if( attribute == null )
				throw new InvalidOperationException( "Component " + componentType.FullName + " does not have a " + typeof( ComponentTypeAttribute ).FullName );

			if( attribute.ComponentType == ComponentTypes.Ignore )
			{
				IgnoreTypes.Add( componentType );
			}
			else
			{
				// Dictionary.Add throws when two classes declare the same ComponentTypes value.
				Map.Add( attribute.ComponentType, componentType );
			}

			return attribute.ComponentType;
		}
	}
}
