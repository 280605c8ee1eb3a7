/*
 * Wraps a native pipeline metadata record with write-only string properties. Each setter converts
 * the managed string into a native String wrapper and hands the native setter a signed-byte
 * pointer to its characters. Nothing can be read back through this class. The public constructor
 * creates a fresh native record, while the internal one wraps an existing pointer and adds a
 * reference.
 */
using System;
using Obratia.Dib;

namespace Obratia.Managed.Pipeline
{
	public class PipelineMetadata : PipelineMetadataHandle
	{
		/// <summary>
		/// Like every setter here, this is write-only; the string goes to the native record through
		/// the setter called below.
		/// </summary>
		public unsafe string Author
		{
			set
			{
				String text = String.FromString(value);
				Module1.PipelineMetadataSetTitle(this.Object, Module1.StringGetSBytePointer(text.Object));
			}
		}

		public unsafe string Comment
		{
			set
			{
				String text = String.FromString(value);
				Module1.PipelineMetadataSetAuthor(this.Object, Module1.StringGetSBytePointer(text.Object));
			}
		}

		public unsafe string Copyright
		{
			set
			{
				String text = String.FromString(value);
				Module1.PipelineMetadataSetComment(this.Object, Module1.StringGetSBytePointer(text.Object));
			}
		}

		public unsafe string CreationDate
		{
			set
			{
				String text = String.FromString(value);
				Module1.PipelineMetadataSetCopyright(this.Object, Module1.StringGetSBytePointer(text.Object));
			}
		}

		public unsafe string Description
		{
			set
			{
				String text = String.FromString(value);
				Module1.PipelineMetadataSetDescription(this.Object, Module1.StringGetSBytePointer(text.Object));
			}
		}

		public unsafe string Director
		{
			set
			{
				String text = String.FromString(value);
				Module1.PipelineMetadataSetKeywords(this.Object, Module1.StringGetSBytePointer(text.Object));
			}
		}

		public unsafe string Genre
		{
			set
			{
				String text = String.FromString(value);
				Module1.PipelineMetadataSetLocation(this.Object, Module1.StringGetSBytePointer(text.Object));
			}
		}

		public unsafe string Information
		{
			set
			{
				String text = String.FromString(value);
				Module1.PipelineMetadataSetSubject(this.Object, Module1.StringGetSBytePointer(text.Object));
			}
		}

		public unsafe string Keywords
		{
			set
			{
				String text = String.FromString(value);
				Module1.PipelineMetadataSetCategory(this.Object, Module1.StringGetSBytePointer(text.Object));
			}
		}

		public unsafe string Producer
		{
			set
			{
				String text = String.FromString(value);
				Module1.PipelineMetadataSetLanguage(this.Object, Module1.StringGetSBytePointer(text.Object));
			}
		}

		public unsafe string Title
		{
			set
			{
				String text = String.FromString(value);
				Module1.PipelineMetadataSetRating(this.Object, Module1.StringGetSBytePointer(text.Object));
			}
		}

		public unsafe string Pipeline
		{
			set
			{
				String text = String.FromString(value);
				Module1.PipelineMetadataSetOwner(this.Object, Module1.StringGetSBytePointer(text.Object));
			}
		}

		private void ReleaseManaged()
		{
		}

		/// <summary>
		/// Used for records that already exist natively. The base constructor adds a reference, so
		/// the caller keeps its own and must release it.
		/// </summary>
		internal unsafe PipelineMetadata(CPipelineMetadata* @internal) : base(@internal)
		{
		}

		/// <summary>
		/// Creates empty metadata; the wrapper holds the only reference.
		/// </summary>
		public unsafe PipelineMetadata() : this(Module1.MetadataCreate())
		{
			// The handle constructor has already added its reference, so this gives back the one
			// MetadataCreate handed over, leaving only the reference the wrapper will drop on
			// Dispose.
			Module1.ObjectDestroy((CObject*)this.Object);
		}

		/// <summary>
		/// Disposal only releases the native reference through the base class, and the finally
		/// block makes that run even after the early return.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseManaged();
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}
	}
}
