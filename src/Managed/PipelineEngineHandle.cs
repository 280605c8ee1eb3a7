/*
 * Holds one counted reference to a native pipeline engine. The constructor adds it for a non-null
 * pointer, and Dispose or the finalizer releases it through ObjectDestroy.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Obratia.Dib;

namespace Obratia.Managed
{
	public class PipelineEngineHandle : IDisposable
	{
		protected unsafe CPipelineEngine* @object;

		protected unsafe PipelineEngineHandle(CPipelineEngine* @object)
		{
			this.@object = @object;
			if (this.@object != null)
			{
				Module1.ObjectAddRef((CObject*)this.@object);
			}
		}

		~PipelineEngineHandle()
		{
			this.Dispose(false);
		}

		private void DisposeManaged()
		{
			this.ReleaseObject();
		}

		/// <summary>
		/// Nulling the field after release makes later calls do nothing, including the finalizer
		/// after a dispose.
		/// </summary>
		private unsafe void ReleaseObject()
		{
			if (this.@object != null)
			{
				Module1.ObjectDestroy((CObject*)this.@object);
			}
			this.@object = null;
		}

		internal unsafe CPipelineEngine* Object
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
