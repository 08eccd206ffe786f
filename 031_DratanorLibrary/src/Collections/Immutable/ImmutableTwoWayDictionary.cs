/*
 * Provides a read-only two-way dictionary that is filled through a mutable builder. The builder
 * edits its own TwoWayDictionary. ToImmutable copies that dictionary pair by pair into a fresh one
 * and wraps the copy in a new immutable instance, so later builder edits never reach instances
 * already handed out. Every add or remove clears the cached result, so the next ToImmutable makes
 * a new copy. The immutable type offers only lookups, by key or by value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Library.Collections.Immutable
{
	public static class ImmutableTwoWayDictionary
	{
		public static ImmutableTwoWayDictionary<TKey, TValue>.Builder CreateBuilder<TKey, TValue>()
		{
			return new ImmutableTwoWayDictionary<TKey, TValue>.Builder();
		}



	}
	public class ImmutableTwoWayDictionary<TKey, TValue>
	{
		public sealed class Builder
		{

			/// <summary>
			/// Cached result of ToImmutable; null means nothing has been built yet or the builder
			/// changed since the last build.
			/// </summary>
			private ImmutableTwoWayDictionary<TKey, TValue> _immutable;
			private TwoWayDictionary<TKey, TValue> _builder = new TwoWayDictionary<TKey, TValue>();
			internal Builder() { }

			public Int32 Count => _builder.Count;
			public IEnumerable<TKey> Keys => _builder.Keys;
			public IEnumerable<TValue> Values => _builder.Values;


			public void Add(TKey key, TValue value)
			{
				_builder.Add(key, value);
				_immutable = null;
			}

			public Boolean ContainsKey(TKey key)
			{
				return _builder.ContainsKey(key);
			}

			public Boolean RemoveByKey(TKey key)
			{
				// Cleared even when nothing is removed, so the next ToImmutable makes a new copy
				// anyway.
				_immutable = null;
				return _builder.RemoveByKey(key);
			}

			public Boolean RemoveByValue(TValue value)
			{
				_immutable = null;
				return _builder.RemoveByValue(value);
			}



			/// <summary>
			/// The first call wraps a copy of the builder's dictionary and caches the result, so later calls
			/// return that same instance until the builder changes.
			/// </summary>
			public ImmutableTwoWayDictionary<TKey, TValue> ToImmutable()
			{
				if (_immutable == null)
				{
					_immutable = Wrap(Copy(_builder));
				}
				return _immutable;
			}

			private static TwoWayDictionary<TKey, TValue> Copy(TwoWayDictionary<TKey, TValue> source)
			{
				var copy = new TwoWayDictionary<TKey, TValue>();
				// Pairs are re-added one at a time into a separate dictionary that the builder
				// never touches again.
				foreach (TKey key in source.Keys)
				{
					copy.Add(key, source[key]);
				}
				return copy;
			}

		}






		/// <summary>
		/// Shared instance that wraps an empty dictionary; nothing in this type can add to it.
		/// </summary>
		public static readonly ImmutableTwoWayDictionary<TKey, TValue> Empty = new ImmutableTwoWayDictionary<TKey, TValue>();

		private readonly TwoWayDictionary<TKey, TValue> _wrapped;
		private ImmutableTwoWayDictionary()
		{
			_wrapped = new TwoWayDictionary<TKey, TValue>();
		}
		/// <summary>
		/// Keeps the passed dictionary as is, without copying; Wrap is only given the builder's
		/// fresh copy.
		/// </summary>
		private ImmutableTwoWayDictionary(TwoWayDictionary<TKey, TValue> toWrap)
		{
			_wrapped = toWrap;
		}

		private static ImmutableTwoWayDictionary<TKey, TValue> Wrap(TwoWayDictionary<TKey, TValue> builder)
		{
			return new ImmutableTwoWayDictionary<TKey, TValue>(builder);
		}


		public IEnumerable<TKey> Keys => _wrapped.Keys;
		public IEnumerable<TValue> Values => _wrapped.Values;

		/// <summary>
		/// One indexer per direction; if TKey and TValue are the same type, calls to them become
		/// ambiguous.
		/// </summary>
		public TKey this[TValue value] { get { return _wrapped[value]; } }
		public TValue this[TKey key] { get { return _wrapped[key]; } }

		public Boolean ContainsKey(TKey key)
		{
			return _wrapped.ContainsKey(key);
		}

		public Boolean TryGetByKey(TKey key, out TValue value)
		{
			return _wrapped.TryGetByKey(key, out value);
		}

		public Boolean TryGetByValue(TValue value, out TKey key)
		{
			return _wrapped.TryGetByValue(value, out key);
		}


	}
}
