/*
 * Describes phantom data as a key, an amount and a list of remote player states. A converter lets
 * the waypoints be read from either a JSON array or a single object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SaveThePrincessProject.Scenes;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Services;
using SaveThePrincessProject.Players;
using SaveThePrincessProject.Commons;
using Newtonsoft.Json.Linq;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Materials;
using WaveEngine.Framework.Graphics;
using WaveEngine.Common.Graphics;
using SaveThePrincessProject.Towers.Boosts;

namespace SaveThePrincessProject.Multiplayer
{
    class PhantomData
    {
        public string key;
        public float amount;
        [JsonConverter(typeof(ListRemotePlayerConverter))]
        public List<RemotePlayerState> waypoints;
    }

    class ListRemotePlayerConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        /// <summary>
        /// Writes the list back as it is, so the output is an array even if the input was a single
        /// object.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }


        /// <summary>
        /// An array is read as a list. Any other token is read as one RemotePlayerState and wrapped
        /// in a one-element list, so a lone object still yields waypoints.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.StartArray)
                return serializer.Deserialize<List<RemotePlayerState>>(reader);

            var single = serializer.Deserialize<RemotePlayerState>(reader);
            return new List<RemotePlayerState>(new[] { single });
        }
    }

}
