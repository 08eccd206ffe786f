/*
 * Wraps a serializer registration so that each serializer registered through its Register paths is
 * replaced by a TrackingSerializer<T>, which records whether Read and Write were called. The
 * wrapper is handed to the wrapped registration and also kept in Trackers for inspection. Dynamic
 * bindings, type forwardings and unbound generics are passed straight through and are not tracked.
 */
using Dratanor.Foundation;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Serialization.Resolvers;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using JetBrains.Annotations;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Testing
{
	using Dratanor.Grunt.OutputAdapters.PowerPoint;

	/// <summary>
	///     A wrapper around <see cref="ISerializerRegistration" />. This allows us to wrap all serializers registered with
	///     that service.
	/// </summary>
	/// <inheritdoc />
	public partial class TrackingSerializationRegistration : ISerializerRegistration
	{
#pragma warning disable CC0031

		/// <summary>
		/// Holds every wrapper added by either tracking Register path, in call order, including
		/// repeats.
		/// </summary>
		private readonly List<ISerializer> _trackers;

		private readonly ISerializerRegistration _registration;

#pragma warning restore CC0031

#pragma warning disable CC0051

		public TrackingSerializationRegistration(ISerializerRegistration typeModel)
#pragma warning restore CC0051
		{
			this._trackers = new List<ISerializer>();
			this._registration = typeModel;
		}

		/// <summary>
		///     Gets the serialization registration that this service uses.
		/// </summary>
		public ISerializerRegistration Registration => this._registration;

		/// <summary>
		///     Gets all the <see cref="ISerializer" /> trackers registered.
		/// </summary>
		[NotNull]
		public IEnumerable<ISerializer> Trackers => this._trackers;

		/// <summary>
		/// Finds the serialized type from the first ISerializer&lt;T&gt; interface TSerializer
		/// implements; a serializer implementing ISerializer&lt;Foo&gt; gives Foo. It then calls
		/// TrackingSerializer.Create&lt;TSerializer, Foo&gt; by reflection to construct and wrap
		/// it. Next it picks the single Register method whose generic parameter is named T and
		/// invokes it on the inner registration. It does not go through this object's
		/// Register&lt;T&gt;(ISerializer&lt;T&gt;), which would wrap the serializer a second time.
		/// </summary>
		private void Register<TSerializer>()
			where TSerializer : class, ISerializer, new()
		{
			var source = typeof(TSerializer);

			var concreteType = source.GetInterfaces()
				.Where(
					i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ISerializer<>))
				.Select(i => i.GetGenericArguments()[0]).FirstOrDefault();

			if (concreteType == null)
			{
				// Thrown when TSerializer implements no ISerializer<T>, so there is no type to
				// bind it to.
				throw new ArgumentException("concreteType not found");
			}

			var trackingSerializerType = typeof(TrackingSerializer);
			var createMethod = trackingSerializerType.GetMethod("Create");
			if (createMethod == null)
			{
				throw new ArgumentException("createMethod not found");
			}

			var serializer = (ISerializer)createMethod
				.MakeGenericMethod(source, concreteType)
				.Invoke(null, new object[] { });

			var registerMethod = typeof(ISerializerRegistration).GetMethods()
				.Single(x => x.Name == "Register" && x.GetGenericArguments().ExclusiveOrDefault()
							?.Name == "T");

			registerMethod
				.MakeGenericMethod(concreteType)
				.Invoke(this._registration, new object[] { serializer });

			this._trackers.Add(serializer);
		}

		private void Register<TSerializer>(Func<TSerializer> instanceFactory)
			where TSerializer : class, ISerializer
		{
			throw new NotImplementedException("This Register overload assumed not in use.");
		}

		/// <summary>
		/// Calls made through the interface land on the private reflection-based overload, which is
		/// how they get tracked.
		/// </summary>
		void ISerializerRegistration.Register<TSerializer>()
		{
			this.Register<TSerializer>();
		}

		void ISerializerRegistration.Register<TSerializer>(Func<TSerializer> instanceFactory)
		{
			this.Register(instanceFactory);
		}

		public void RegisterBinding<TConcrete, TSerializer>()
			where TSerializer : ISerializer<TConcrete>
		{
			throw new NotImplementedException("RegisterBinding assumed not in use.");
		}

		/// <summary>
		/// Passed through unwrapped, so serializers chosen by dynamic binding never appear in
		/// Trackers.
		/// </summary>
		public void RegisterDynamicBinding<TConcrete, TTypeAnalyzer>()
			where TTypeAnalyzer : ITypeAnalyzer, new()
		{
			this._registration.RegisterDynamicBinding<TConcrete, TTypeAnalyzer>();
		}

		public void RegisterDynamicBinding<TConcrete>()
		{
			this._registration.RegisterDynamicBinding<TConcrete>();
		}

		public void RegisterDynamicTypeForwarding(string sourceIdentifier, string targetIdentifier)
		{
			this._registration.RegisterDynamicTypeForwarding(sourceIdentifier, targetIdentifier);
		}

		public void RegisterDynamicTypeForwarding<TTarget>(string sourceIdentifier)
		{
			this._registration.RegisterDynamicTypeForwarding<TTarget>(sourceIdentifier);
		}

		/// <summary>
		/// Wraps an existing instance directly; the inner registration holds the wrapper, so reads
		/// and writes go through it and set its flags.
		/// </summary>
		public void Register<T>(ISerializer<T> instance)
		{
			var serializer = new TrackingSerializer<T>(instance);

			this._registration.Register(serializer);
			// Added only after the inner Register returns, so if that call throws, Trackers stays
			// unchanged.
			this._trackers.Add(serializer);
		}

		public void RegisterUnboundGeneric(Type unboundSerializerType, params object[] ctorArgs)
		{
			// Serializers created from the unbound generic type are not wrapped and are not
			// tracked.
			this._registration.RegisterUnboundGeneric(unboundSerializerType, ctorArgs);
		}
	}
}
