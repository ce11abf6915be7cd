using MsgPack.Serialization;

namespace ELVIVEX
{
	/// <summary>
	/// Base of everything sent to the game server. Subclasses pack themselves with the shared
	/// Context, which writes members as a map keyed by their MessagePackMember names and enums by
	/// name, so the server can read a message without knowing the client's types.
	/// </summary>
	public abstract class Message
	{
		/// <summary>
		/// One context for all messages, so each serializer is built once and cached in it.
		/// </summary>
		public static SerializationContext Context { get; private set; }

		static Message()
		{
			Context = new SerializationContext();
			Context.SerializationMethod = SerializationMethod.Map;
			Context.EnumSerializationMethod = EnumSerializationMethod.ByName;
			// GameMessage needs its own serializer; see GameMessageSerializer.
			Context.Serializers.Register(new GameMessageSerializer(Context));
		}

		/// <summary>
		/// The packed bytes of this message.
		/// </summary>
		public abstract byte[] Serialize();
	}
}
