/*
 * Defines five reference-holding wrappers, one per native object kind, that share one lifetime
 * pattern. The constructor takes a native pointer and, when it is not null, adds a reference to
 * it. Dispose or the finalizer later gives that reference back through ObjectDestroy once.
 * Subclasses reach the pointer through the internal Object property and extend cleanup by
 * overriding Dispose(bool) and calling the base version.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Obratia.Dib;
using Obratia.Managed;

namespace Obratia.Managed
{
	public class RtpFrameHandle : IDisposable
	{
		protected unsafe CRtpFrame* @object;

		/// <summary>
		/// The caller keeps its own reference and this wrapper takes an extra one, so the caller
		/// must still release what it held. A null pointer is accepted and leaves the wrapper
		/// empty.
		/// </summary>
		protected unsafe RtpFrameHandle(CRtpFrame* @object)
		{
			this.@object = @object;
			if (this.@object != null)
			{
				Module1.ObjectAddRef((CObject*)this.@object);
			}
		}

		~RtpFrameHandle()
		{
			this.Dispose(false);
		}

		private void DisposeManaged()
		{
			this.ReleaseObject();
		}

		/// <summary>
		/// Clearing the field after the release makes a second call do nothing, so disposing twice,
		/// or a finalizer after an explicit dispose, does not drop the reference twice.
		/// </summary>
		private unsafe void ReleaseObject()
		{
			if (this.@object != null)
			{
				Module1.ObjectDestroy((CObject*)this.@object);
			}
			this.@object = null;
		}

		internal unsafe CRtpFrame* Object
		{
			get
			{
				return this.@object;
			}
		}

		/// <summary>
		/// Both branches end in ReleaseObject, the managed path through DisposeManaged and the
		/// finalizer path directly, so the native reference is given back however the wrapper is
		/// cleaned up.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.DisposeManaged();
				return;
			}
			this.ReleaseObject();
		}

		/// <summary>
		/// SuppressFinalize after the release keeps the finalizer from running a second, now empty,
		/// pass.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	/// <summary>
	/// Same reference pattern as RtpFrameHandle, here for a native RTP profile.
	/// </summary>
	public class RtpProfileHandle : IDisposable
	{
		protected unsafe CRtpProfile* @object;

		protected unsafe RtpProfileHandle(CRtpProfile* @object)
		{
			this.@object = @object;
			if (this.@object != null)
			{
				Module1.ObjectAddRef((CObject*)this.@object);
			}
		}

		~RtpProfileHandle()
		{
			this.Dispose(false);
		}

		private void DisposeManaged()
		{
			this.ReleaseObject();
		}

		private unsafe void ReleaseObject()
		{
			if (this.@object != null)
			{
				Module1.ObjectDestroy((CObject*)this.@object);
			}
			this.@object = null;
		}

		internal unsafe CRtpProfile* Object
		{
			get
			{
				return this.@object;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.DisposeManaged();
				return;
			}
			this.ReleaseObject();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	/// <summary>
	/// Same reference pattern, here for a native pipeline trigger.
	/// </summary>
	public class PipelineTriggerHandle : IDisposable
	{
		protected unsafe CPipelineTrigger* @object;

		protected unsafe PipelineTriggerHandle(CPipelineTrigger* @object)
		{
			this.@object = @object;
			if (this.@object != null)
			{
				Module1.ObjectAddRef((CObject*)this.@object);
			}
		}

		~PipelineTriggerHandle()
		{
			this.Dispose(false);
		}

		private void DisposeManaged()
		{
			this.ReleaseObject();
		}

		private unsafe void ReleaseObject()
		{
			if (this.@object != null)
			{
				Module1.ObjectDestroy((CObject*)this.@object);
			}
			this.@object = null;
		}

		internal unsafe CPipelineTrigger* Object
		{
			get
			{
				return this.@object;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.DisposeManaged();
				return;
			}
			this.ReleaseObject();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	/// <summary>
	/// Same reference pattern, here for native pipeline metadata.
	/// </summary>
	public class PipelineMetadataHandle : IDisposable
	{
		protected unsafe CPipelineMetadata* @object;

		protected unsafe PipelineMetadataHandle(CPipelineMetadata* @object)
		{
			this.@object = @object;
			if (this.@object != null)
			{
				Module1.ObjectAddRef((CObject*)this.@object);
			}
		}

		~PipelineMetadataHandle()
		{
			this.Dispose(false);
		}

		private void DisposeManaged()
		{
			this.ReleaseObject();
		}

		private unsafe void ReleaseObject()
		{
			if (this.@object != null)
			{
				Module1.ObjectDestroy((CObject*)this.@object);
			}
			this.@object = null;
		}

		internal unsafe CPipelineMetadata* Object
		{
			get
			{
				return this.@object;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.DisposeManaged();
				return;
			}
			this.ReleaseObject();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	/// <summary>
	/// Same reference pattern, here for a native file naming convention.
	/// </summary>
	public class PipelineConventionHandle : IDisposable
	{
		protected unsafe CPipelineFileNamingConvention* @object;

		protected unsafe PipelineConventionHandle(CPipelineFileNamingConvention* @object)
		{
			this.@object = @object;
			if (this.@object != null)
			{
				Module1.ObjectAddRef((CObject*)this.@object);
			}
		}

		~PipelineConventionHandle()
		{
			this.Dispose(false);
		}

		private void DisposeManaged()
		{
			this.ReleaseObject();
		}

		private unsafe void ReleaseObject()
		{
			if (this.@object != null)
			{
				Module1.ObjectDestroy((CObject*)this.@object);
			}
			this.@object = null;
		}

		internal unsafe CPipelineFileNamingConvention* Object
		{
			get
			{
				return this.@object;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.DisposeManaged();
				return;
			}
			this.ReleaseObject();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
