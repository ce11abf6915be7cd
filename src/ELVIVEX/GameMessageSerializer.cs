using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Reflection;
using MsgPack;
using MsgPack.Serialization;

namespace ELVIVEX
{
	/// <summary>
	/// Packs a GameMessage as the map {header, requests}, under the names and in the order its
	/// MessagePackMember attributes give. Registered in Message.Context in place of the serializer
	/// the library would build by reflection: that one fails on GameMessage, because its static
	/// field initializer gives the class a second parameterless constructor (the type initializer),
	/// which the library's constructor lookup cannot tell apart. Header and Request use the
	/// library's own serializers.
	/// </summary>
	public class GameMessageSerializer : MessagePackSerializer<GameMessage>
	{
		private static readonly string HeaderName = MemberName("Header");
		private static readonly string RequestsName = MemberName("Requests");

		public GameMessageSerializer(SerializationContext context) : base(context)
		{
		}

		protected override void PackToCore(Packer packer, GameMessage message)
		{
			packer.PackMapHeader(2);
			packer.PackString(HeaderName);
			OwnerContext.GetSerializer<Header>().PackTo(packer, message.Header);
			packer.PackString(RequestsName);
			OwnerContext.GetSerializer<List<Request>>().PackTo(packer, message.Requests);
		}

		/// <summary>
		/// Unknown keys are skipped. A message with no header comes back as from the parameterless
		/// constructor, with its requests (if any) kept.
		/// </summary>
		protected override GameMessage UnpackFromCore(Unpacker unpacker)
		{
			if (!unpacker.IsMapHeader)
			{
				throw new SerializationException("A GameMessage must be packed as a map.");
			}

			Header header = null;
			List<Request> requests = null;
			long count = unpacker.ItemsCount;
			for (long i = 0; i < count; i++)
			{
				string key;
				if (!unpacker.ReadString(out key) || !unpacker.Read())
				{
					throw new SerializationException("A GameMessage ended early.");
				}
				if (key == HeaderName)
				{
					header = UnpackMember<Header>(unpacker);
				}
				else if (key == RequestsName)
				{
					requests = UnpackMember<List<Request>>(unpacker);
				}
				else if (unpacker.IsArrayHeader || unpacker.IsMapHeader)
				{
					using (Unpacker skipped = unpacker.ReadSubtree())
					{
						while (skipped.Read()) { }
					}
				}
			}

			if (header == null && requests == null)
			{
				return new GameMessage();
			}
			return new GameMessage(header, requests ?? new List<Request>());
		}

		/// <summary>
		/// Reads the value the unpacker stands on; nil gives null.
		/// </summary>
		private T UnpackMember<T>(Unpacker unpacker) where T : class
		{
			if (unpacker.LastReadData.IsNil)
			{
				return null;
			}
			MessagePackSerializer<T> serializer = OwnerContext.GetSerializer<T>();
			if (!unpacker.IsArrayHeader && !unpacker.IsMapHeader)
			{
				return serializer.UnpackFrom(unpacker);
			}
			using (Unpacker subtree = unpacker.ReadSubtree())
			{
				return serializer.UnpackFrom(subtree);
			}
		}

		private static string MemberName(string property)
		{
			var attribute = typeof(GameMessage).GetProperty(property).GetCustomAttribute<MessagePackMemberAttribute>();
			return attribute != null && attribute.Name != null ? attribute.Name : property;
		}
	}
}
