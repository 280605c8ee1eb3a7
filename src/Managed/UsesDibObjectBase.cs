/*
 * Provides three disposable base wrappers, for native clip, reader and audio-meter objects, and
 * all three follow one pattern. Construction adds a reference to a non-null native object.
 * Disposal, whether by Dispose or by the finalizer, releases that reference with ObjectDestroy and
 * nulls the pointer. Derived wrappers such as PipelineClip override Dispose(bool) and call the
 * base version in finally, so the release happens on both paths.
 */
using System;
using System.Runtime.InteropServices;

using Obratia.Dib;

namespace Obratia.Managed
{
	public class ClipHandle : IDisposable
	{
		unsafe protected CPipelineClip* @object;

		unsafe protected ClipHandle( CPipelineClip* @object )
		{
			this.@object = @object;

			// A null pointer is stored without taking a reference, and disposal then skips
			// ObjectDestroy, so a wrapper around null can still be disposed.
			if ( this.@object != null )
				Module1.ObjectAddRef( (CObject*) this.@object );
		}
	
		private void DisposeManaged() { DisposeUnmanaged(); }

		private unsafe void DisposeUnmanaged()
		{
			if ( @object != null )
				Module1.ObjectDestroy( (CObject*) @object );
			
			// Nulling the pointer turns a second Dispose into a no-op, so each wrapper releases
			// its reference at most once.
			@object = null;
		}

		unsafe internal CPipelineClip* Object { get { return @object; } }

		/// <summary>
		/// Both branches end in the same release, because the only resource held is the native
		/// reference.
		/// </summary>
		virtual protected unsafe void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing )
		{
			if ( disposing )
				DisposeManaged();
			/** This branch is called automatically by the GC. It must not clean
			 * out -managed- resources ! Unmanaged only. */
			else
				DisposeUnmanaged();
		}
		
		~ClipHandle() { Dispose( false ); }

		/// <summary>
		/// SuppressFinalize keeps the finalizer from running for an object whose reference is
		/// already released.
		/// </summary>
		public void Dispose() { Dispose( true ); GC.SuppressFinalize( this ); }
	}

	public class ReaderHandle : IDisposable
	{
		unsafe protected CPipelineReader* @object;

		unsafe protected ReaderHandle( CPipelineReader* @object )
		{
			this.@object = @object;

			if ( this.@object != null )
				Module1.ObjectAddRef( (CObject*) this.@object );
		}
	
		private void DisposeManaged() { DisposeUnmanaged(); }

		private unsafe void DisposeUnmanaged()
		{
			if ( @object != null )
				Module1.ObjectDestroy( (CObject*) @object );
			
			@object = null;
		}

		unsafe internal CPipelineReader* Object { get { return @object; } }

		virtual protected unsafe void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing )
		{
			if ( disposing )
				DisposeManaged();
			/** This branch is called automatically by the GC. It must not clean
			 * out -managed- resources ! Unmanaged only. */
			else
				DisposeUnmanaged();
		}
		
		~ReaderHandle() { Dispose( false ); }

		public void Dispose() { Dispose( true ); GC.SuppressFinalize( this ); }
	}

	public class AudioMeterHandle : IDisposable
	{
		unsafe protected CPipelineAudioMeter* @object;

		unsafe protected AudioMeterHandle( CPipelineAudioMeter* @object )
		{
			this.@object = @object;

			if ( this.@object != null )
				Module1.ObjectAddRef( (CObject*) this.@object );
		}
	
		private void DisposeManaged() { DisposeUnmanaged(); }

		private unsafe void DisposeUnmanaged()
		{
			if ( @object != null )
				Module1.ObjectDestroy( (CObject*) @object );
			
			@object = null;
		}

		unsafe internal CPipelineAudioMeter* Object { get { return @object; } }

		virtual protected unsafe void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing )
		{
			if ( disposing )
				DisposeManaged();
			/** This branch is called automatically by the GC. It must not clean
			 * out -managed- resources ! Unmanaged only. */
			else
				DisposeUnmanaged();
		}
		
		~AudioMeterHandle() { Dispose( false ); }

		public void Dispose() { Dispose( true ); GC.SuppressFinalize( this ); }
	}
}
