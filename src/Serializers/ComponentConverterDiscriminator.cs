using DalleRio.Application.Menu.Components;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DalleRio.Application.Menu.Serializers
{
	//A converter for JSON with discriminator to implementations of interface IComponent
	//Json functions Read and Write are called for each IComponent

	public class ComponentConverterDiscriminator : JsonConverter<IComponent>
	{
		/// <summary>
		/// Expects the object written by Write: "type" first, then "data"; any other property order
		/// breaks the positional reads.
		/// </summary>
		public override IComponent? Read( ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options )
		{
			//Move to the value of "type", read two times
			reader.Read();
			// First Read reaches the "type" name, second its number value.
			reader.Read();

			//Read inside an IComponent instance
			var componentType = ComponentMap.GetComponentType( ( ComponentTypes )reader.GetInt32() ) ?? throw new JsonException( "Unknown component type." );

			//Move from
			//"type", int
			//to
			//"data",
			//       - {}
			reader.Read();
			// After these two reads the reader sits on the start of the "data" object, as
			// Deserialize requires.
			reader.Read();
			// Uses the shared options so nested components go through this converter too.
			var component = ( IComponent )JsonSerializer.Deserialize( ref reader, componentType, MenuJsonSerializer.JsonSerializerOptions );

			// Leaves the reader on the closing brace of the wrapper object, which the serializer
			// expects when Read returns.
			reader.Read();

			return component;
		}

		//Write is called for each component
		public override void Write( Utf8JsonWriter writer, IComponent component, JsonSerializerOptions options )
		{
			var componentType = ComponentMap.GetComponentType( component.GetType() );

			// Ignored types write nothing at all, not even null.
			if( componentType == ComponentTypes.Ignore )
				return;

			if( componentType == ComponentTypes.Unknown )
				throw new NotImplementedException( "A component of type '" + component.GetType().FullName + "' with commandtype 'Unknown' is encountered. Please add a [ComponentType(...)] to the component. Use 'ComponentTypes.Ignore' if you wish that the component should not be serialized." );

			writer.WriteStartObject();
			writer.WriteNumber( "type", ( Int32 )componentType );
			writer.WritePropertyName( "data" );
			// Serializes by the runtime type so the concrete component's properties are written,
			// not just IComponent's.
			JsonSerializer.Serialize( writer, component, component.GetType(), MenuJsonSerializer.JsonSerializerOptions );
			writer.WriteEndObject();
		}
	}
}
