/*
 * Holds the shared System.Text.Json options for menu data: fields are included, nulls are left out
 * when writing, and the component converter is registered so IComponent values are written as
 * type/data objects. Master data and menu descriptions pass through Clean() before they are
 * serialized. The converter uses these same options for component payloads.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Composition;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DalleRio.Application.Menu.Serializers
{
	public static class MenuJsonSerializer
	{
		/// <summary>
		/// System.Text.Json locks an options instance once it is used, so adding converters later
		/// throws InvalidOperationException.
		/// </summary>
		public static readonly JsonSerializerOptions JsonSerializerOptions;

		static MenuJsonSerializer()
		{
			JsonSerializerOptions = new JsonSerializerOptions
			{
				IncludeFields = true,
				DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
			};

			JsonSerializerOptions.Converters.Add( new ComponentConverterDiscriminator() );
		}

		//MasterData
		public static string SerializeMasterData( MenuMasterData menuMasterData )
		{
			return JsonSerializer.Serialize( menuMasterData.Clean(), JsonSerializerOptions );
		}

		public static MenuMasterData? DeserializeMasterData( string json )
		{
			// Returns null for a JSON null literal.
			return JsonSerializer.Deserialize<MenuMasterData>( json, JsonSerializerOptions );
		}

		//MenuDescription
		public static string SerializeMenuDescription( MenuDescription menuDescription )
		{
			return JsonSerializer.Serialize( menuDescription.Clean(), JsonSerializerOptions );
		}

		public static MenuDescription? DeserializeMenuDescription( string json )
		{
			return JsonSerializer.Deserialize<MenuDescription>( json, JsonSerializerOptions );
		}

		//Components
		public static string SerializeComponentValues<T>( T value )
			=> JsonSerializer.Serialize<T>( value, JsonSerializerOptions );

		public static T? DeserializeComponentValue<T>( string json )
			=> JsonSerializer.Deserialize<T>( json, JsonSerializerOptions );
	}
}
