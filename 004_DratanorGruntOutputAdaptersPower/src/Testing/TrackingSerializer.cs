using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Testing
{
	public static class TrackingSerializer
	{
		/// <summary>
		/// The cast throws InvalidCastException when TSerializer does not implement
		/// ISerializer&lt;T&gt;.
		/// </summary>
		public static ISerializer Create<TSerializer, T>() where TSerializer : class, ISerializer, new()
		{
			return new TrackingSerializer<T>((ISerializer<T>)new TSerializer());
		}
	}

	/// <summary>
	/// Forwards to Inner and records whether Read or Write was ever called. Composite members throw
	/// ArgumentException when Inner is not an ICompositeSerializer, while the flag properties
	/// return false in that case.
	/// </summary>
	public sealed class TrackingSerializer<T> : ISerializer<T>, IConfigurableSerializer, ICompositeSerializer
	{
		/// <summary>
		/// Never read or assigned; IsConfigured reports the state of Inner instead.
		/// </summary>
		private bool _isConfigured;

		public TrackingSerializer(ISerializer<T> serializer)
		{
			this.Inner = serializer;
		}

		public ISerializer<T> Inner { get; }

		/// <summary>
		///     The message format for the specified serializer, in case it is an <see cref="ICompositeSerializer" /> composite
		///     serializer.
		/// </summary>
		/// <exception cref="ArgumentException">The <see cref="Inner" /> serializer is not a ICompositeSerializer.</exception>
		public IMessageFormat MessageFormat
		{
			get
			{
				if (!(this.Inner is ICompositeSerializer compositeSerializer))
				{
					throw this.CreateNotCompositeException();
				}

				return compositeSerializer.MessageFormat;
			}
		}

		/// <summary>
		///     If <c>true</c>, the object constructor for this serializer is not called, and the object instantiated using
		///     <see cref="M:System.Runtime.Serialization.FormatterServices.GetUninitializedObject(System.Type)" />.
		///     <para>This is only relevant to <see cref="ICompositeSerializer" />.</para>
		/// </summary>
		public bool SkipConstructor
		{
			get
			{
				// Returns false instead of throwing for a non-composite inner serializer, unlike
				// MessageFormat.
				return this.Inner is ICompositeSerializer compositeSerializer && compositeSerializer.SkipConstructor;
			}
		}

		/// <summary>
		///     <c>True</c> if the inner serializer is a configurable serializer and is configured.
		/// </summary>
		public bool IsConfigured
		{
			get
			{
				return this.Inner is IConfigurableSerializer cs && cs.IsConfigured;
			}
		}

		/// <summary>
		///     <c>True</c> if the inner serializer is a composite serializer registered as a collection.
		/// </summary>
		public bool IsRegisteredAsCollection
		{
			get
			{
				return this.Inner is ICompositeSerializer cs && cs.IsRegisteredAsCollection;
			}
		}

		public WireType WireType => this.Inner.WireType;

		/// <summary>
		///     Gets whether <see cref="Write" /> has been called.
		/// </summary>
		public bool WriteCalled { get; private set; }

		/// <summary>
		///     Gets whether <see cref="Read" /> has been called.
		/// </summary>
		public bool ReadCalled { get; private set; }

		private ArgumentException CreateNotCompositeException()
		{
			return new ArgumentException(
				$"{this.Inner} is not of type {nameof(ICompositeSerializer)}");
		}

		/// <summary>
		///     Configures the serializer given a set of resolvers. The resolvers enable the inner serializer to resolve fields,
		///     messages, and serializers for deserialization.
		/// </summary>
		/// <inheritdoc cref="IConfigurableSerializer" />
		public void Configure(ResolverContainer resolverContainer)
		{
			// A non-configurable inner serializer ignores Configure without error, unlike the
			// composite-only members.
			if (this.Inner is IConfigurableSerializer cs)
			{
				cs.Configure(resolverContainer);
			}
		}

		public object Initialize(object instance, MetaMessage message)
		{
			if (this.Inner is ICompositeSerializer cs)
			{
				return cs.Initialize(instance, message);
			}

			throw this.CreateNotCompositeException();
		}

		public void MigrateMessage(MetaMessage message)
		{
			if (this.Inner is ICompositeSerializer cs)
			{
				cs.MigrateMessage(message);

				return;
			}

			throw this.CreateNotCompositeException();
		}

		/// <inheritdoc />
		public MetaMessage ReadMetaMessage(IReader reader, IReaderServices services)
		{
			if (this.Inner is ICompositeSerializer cs)
			{
				return cs.ReadMetaMessage(reader, services);
			}

			throw this.CreateNotCompositeException();
		}

		/// <inheritdoc />
		public IMetaObject Read(IReader reader, IReaderServices services)
		{
			// Set before delegating, so the flag stays true even if the inner Read throws. The
			// flag is never reset once set.
			this.ReadCalled = true;

			return this.Inner.Read(reader, services);
		}

		public object RunCallbackAfterDeserialization(object instance)
		{
			if (this.Inner is ICompositeSerializer cs)
			{
				return cs.RunCallbackAfterDeserialization(instance);
			}

			throw this.CreateNotCompositeException();
		}

		public void Write(object value, IWriter writer, IWriterServices services)
		{
			// Set before delegating, so a failed write still counts as called.
			this.WriteCalled = true;

			this.Inner.Write(value, writer, services);
		}
	}
}
