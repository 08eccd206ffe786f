/*
 * Adapts an Office ParagraphFormat2 COM object to IParagraphFormat, covering alignment, indents,
 * spacing, line-rule flags, bullets and tab stops. Simple values pass straight through in try
 * blocks that rethrow via ExceptionWrapper. Enums are converted by numeric casts, and tri-state
 * flags become bool, with only msoTrue read as true. Bullets and tab stops come from two
 * LazyDisposableComObject holders that wrap the COM children as BulletFormat2 and
 * TabStopCollection. Dispose disposes both holders before releasing the paragraph COM object, and
 * an invalid bullet object triggers that same teardown.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Exceptions;
using Dratanor.Office.InteropServices;
using MSO = Microsoft.Office.Core;
using System;
using System.Collections.Immutable;

namespace Dratanor.Office
{
	/// <summary>
	/// Wraps <see href="https://msdn.microsoft.com/en-us/library/office/ff861148.aspx?f=255&MSPPError=-2147217396">Microsoft.Office.Core.ParagraphFormat2</see>.
	/// When the instance is disposed the native/COM interface is released.
	/// </summary>
	/// <seealso href="https://msdn.microsoft.com/library/office/ff745870">ParagraphFormat2 object reference</seealso>
	/// <seealso cref="MSO::ParagraphFormat2"/>
	[CLSCompliant(false)]
	internal sealed class ParagraphFormat2 : IParagraphFormat
	{
		public ParagraphFormat2(MSO::ParagraphFormat2 com_paragraphFormat, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
		{
			// A null argument raises ArgumentException here, not ArgumentNullException as the
			// dispatcher guard check below does.
			_com_paragraphFormat = com_paragraphFormat ?? throw new ArgumentException(nameof(com_paragraphFormat));
			_dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));
			// Both factories read _com_paragraphFormat only when invoked and pass the same
			// comRelease and dispatcher guard down, so the child wrappers share this object's
			// guard.
			_bullet = new LazyDisposableComObject<MSO::BulletFormat2, BulletFormat2>(() => _com_paragraphFormat.Bullet, n => new BulletFormat2(n, comRelease, dispatcherGuard), _dispatcherGuard);
			_tabStopCollection = new LazyDisposableComObject<MSO::TabStops2, TabStopCollection>(() => _com_paragraphFormat.TabStops, n => new TabStopCollection(n, comRelease, dispatcherGuard), _dispatcherGuard);
		}

		#region ParagraphFormat2 Members
		/// <summary>
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public ParagraphAlignment Alignment
		{
			get
			{
				try
				{
					// The numeric COM value is cast without validation, so an alignment that
					// ParagraphAlignment does not name comes back as that raw number.
					return (ParagraphAlignment)_com_paragraphFormat.Alignment;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					// Writing likewise casts straight through: an out-of-range value reaches the
					// COM setter, and any error it raises is wrapped by the catch.
					_com_paragraphFormat.Alignment = (MSO::MsoParagraphAlignment)value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public BaselineAlignment BaselineAlignment
		{
			get
			{
				try
				{
					return (BaselineAlignment)_com_paragraphFormat.BaselineAlignment;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_paragraphFormat.BaselineAlignment = (MSO::MsoBaselineAlignment)value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public IBulletFormat Bullet
		{
			get
			{
				try
				{
					// Only InvalidObjectException is handled here; other failures from GetValue
					// propagate unwrapped.
					return _bullet.GetValue();
				}
				catch (InvalidObjectException)
				{
					// An invalid bullet object tears down this whole wrapper, including the tab
					// stop holder and the paragraph COM reference, before the original exception
					// is rethrown.
					Dispose();
					throw;
				}
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public float FirstLineIndent
		{
			get
			{
				try
				{
					return _com_paragraphFormat.FirstLineIndent;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_paragraphFormat.FirstLineIndent = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public int IndentLevel
		{
			get
			{
				try
				{
					// The indent level is an integer passed through unchanged; this wrapper
					// enforces no range on reads or writes.
					return _com_paragraphFormat.IndentLevel;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_paragraphFormat.IndentLevel = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public float LeftIndent
		{
			get
			{
				try
				{
					return _com_paragraphFormat.LeftIndent;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_paragraphFormat.LeftIndent = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public bool LineRuleAfter
		{
			get
			{
				try
				{
					// A range with mixed settings reports msoTriStateMixed, which reads as false
					// here just like msoFalse.
					return _com_paragraphFormat.LineRuleAfter == MSO::MsoTriState.msoTrue;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					// Setting always writes a definite msoTrue or msoFalse, so a mixed value read
					// as false and written back becomes msoFalse.
					_com_paragraphFormat.LineRuleAfter = value ? MSO::MsoTriState.msoTrue : MSO::MsoTriState.msoFalse;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// PowerPoint.XP doesn't support the property: LineRuleBefore
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public bool LineRuleBefore
		{
			get
			{
				try
				{
					return _com_paragraphFormat.LineRuleBefore == MSO::MsoTriState.msoTrue;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_paragraphFormat.LineRuleBefore = value ? MSO::MsoTriState.msoTrue : MSO::MsoTriState.msoFalse;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public bool LineRuleWithin
		{
			get
			{
				try
				{
					return _com_paragraphFormat.LineRuleWithin == MSO::MsoTriState.msoTrue;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_paragraphFormat.LineRuleWithin = value ? MSO::MsoTriState.msoTrue : MSO::MsoTriState.msoFalse;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public float SpaceAfter
		{
			get
			{
				try
				{
					return _com_paragraphFormat.SpaceAfter;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_paragraphFormat.SpaceAfter = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// PowerPoint.XP doesn't support the property: SpaceBefore
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public float SpaceBefore
		{
			get
			{
				try
				{
					// No unit conversion happens here; the number is returned exactly as the COM
					// property gives it.
					return _com_paragraphFormat.SpaceBefore;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_paragraphFormat.SpaceBefore = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// PowerPoint.XP doesn't support the property: SpaceWithin
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public float SpaceWithin
		{
			get
			{
				try
				{
					return _com_paragraphFormat.SpaceWithin;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_paragraphFormat.SpaceWithin = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IParagraphFormat" />
		/// </summary>
		public ITabStopCollection TabStops
		{
			get
			{
				// Unlike Bullet, this getter catches nothing, so an InvalidObjectException from
				// the tab stop holder leaves this wrapper undisposed.
				return _tabStopCollection.GetValue();
			}
		}
		#endregion

		public void Dispose()
		{
			// The dispatcher guard is checked before the disposed flag, so even repeat calls are
			// checked.
			_dispatcherGuard.CheckDispatcher();

			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			{
				// Child holders are disposed before the paragraph COM object is released, since
				// both obtain their objects from it through the constructor's factories.
				_bullet.Dispose();
				_tabStopCollection.Dispose();
				Marshal.IfComObjectThenRelease(_com_paragraphFormat);
			}
		}

		/// <summary>
		/// These fields are assigned only in the constructor; the holders own the child wrappers
		/// and are disposed by Dispose.
		/// </summary>
		LazyDisposableComObject<MSO::BulletFormat2, BulletFormat2> _bullet;
		MSO::ParagraphFormat2 _com_paragraphFormat;
		IDispatcherGuard _dispatcherGuard;
		LazyDisposableComObject<MSO::TabStops2, TabStopCollection> _tabStopCollection;
		readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
	}
}
