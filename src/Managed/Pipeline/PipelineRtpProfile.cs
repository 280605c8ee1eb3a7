/*
 * Wraps native RTP profiles and frames used by the pipeline. The profile classes for video, PCM
 * audio and atom data only narrow the native pointer type. A PCM audio frame can hold an extra
 * native byte-array reference. A factory turns application frames into atom or Sony subclasses
 * according to a four-character code. Every Dispose override releases its own state first and then
 * reaches the base in a finally, so a failure in one step still lets the native reference go.
 */
using System;
using System.Runtime.CompilerServices;
using Obratia.Dib;
using Obratia.Managed.Net;

namespace Obratia.Managed.Pipeline
{
    public class PipelineRtpProfile : RtpProfile
    {
        #region Abstracts

        /// <summary>
        /// Hides the base Object with the pipeline pointer type; the address is unchanged, only its
        /// type differs.
        /// </summary>
        internal new unsafe CPipelineRtpProfile* Object
        {
            get { return (CPipelineRtpProfile*)base.Object; }
        }

        #endregion

        #region Constructors

        internal unsafe PipelineRtpProfile(CPipelineRtpProfile* pointer)
            : base((CRtpProfile*)pointer)
        {
        }

        #endregion

        /// <summary>
        /// Holds no state of its own; both paths reach RtpProfile, the managed one through the
        /// finally.
        /// </summary>
        protected override void Dispose(bool managed)
        {
            if (managed)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public class PipelineVideoProfile : PipelineRtpProfile
    {
        #region Abstracts

        internal new unsafe CPipelineVideoProfile* Object
        {
            get { return (CPipelineVideoProfile*)base.Object; }
        }

        #endregion

        #region Constructors

        internal unsafe PipelineVideoProfile(CPipelineVideoProfile* pointer)
            : base((CPipelineRtpProfile*)pointer)
        {
        }

        #endregion

        protected override void Dispose(bool managed)
        {
            if (managed)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public partial class PipelinePcmAudioFrame : RtpAudioFrame
    {
        #region Attributes

        /// <summary>
        /// Set to null by the constructor. InternalRelease drops its reference and nulls it again,
        /// so a second release does nothing.
        /// </summary>
        private unsafe CByteArray* monitor;

        #endregion

        #region Abstracts

        internal new unsafe CPipelinePcmAudioFrame* Object
        {
            get { return (CPipelinePcmAudioFrame*)base.Object; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// constructed becomes true only after the fields are initialised; if anything throws before
        /// that, the finally releases the base handle so the native frame reference is not leaked.
        /// </summary>
        internal unsafe PipelinePcmAudioFrame(CPipelinePcmAudioFrame* frame)
            : base((CRtpAudioFrame*)frame)
        {
            bool constructed = false;
            try
            {
                monitor = null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Drops the monitor array's reference, if one is held.
        /// </summary>
        private unsafe void InternalRelease()
        {
            if (monitor != null)
            {
                Module1.ObjectDestroy((CObject*)monitor);
            }
            monitor = null;
        }

        #endregion

        /// <summary>
        /// Both paths release the monitor array before the base frame, and the finally ensures the
        /// base still runs if that release throws.
        /// </summary>
        protected override void Dispose(bool managed)
        {
            if (managed)
            {
                try
                {
                    InternalRelease();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    InternalRelease();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }

    /// <summary>
    /// Provides an interface for an audio profile property in a DIB pipeline.
    /// </summary>
    public class PipelinePcmAudioProfile : PipelineRtpProfile
    {
        #region Abstracts

        internal new unsafe CPipelinePcmAudioProfile* Object
        {
            get { return (CPipelinePcmAudioProfile*)base.Object; }
        }

        #endregion

        #region Constructors

        internal unsafe PipelinePcmAudioProfile(CPipelinePcmAudioProfile* pointer)
            : base((CPipelineRtpProfile*)pointer)
        {
        }

        #endregion

        protected override void Dispose(bool managed)
        {
            if (managed)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    public class PipelineApplicationFrame : RtpApplicationFrame
    {
        /// <summary>
        /// Public, unlike the typed subclass constructors, and passes the pointer to
        /// RtpApplicationFrame unchanged.
        /// </summary>
        public unsafe PipelineApplicationFrame(CPipelineApplicationFrame* frame)
            : base((CRtpApplicationFrame*)frame)
        {
        }

        /// <summary>
        /// The value from ApplicationFrameGetSize is matched against the two constants below, and
        /// any other value gives null. A matched pointer is cast and handed to the chosen subclass,
        /// whose constructor passes it down to the base.
        /// </summary>
        public static unsafe PipelineApplicationFrame Create(CPipelineApplicationFrame* frame)
        {
            PipelineApplicationFrame ret;
            switch (Module1.ApplicationFrameGetSize(frame))
            {
                case 0x61746F6D: // 'atom'

                    ret = new PipelineAtomFrame((CPipelineAtomFrame*)frame);
                    break;

                case 0x736F6E79: // 'sony'

                    ret = new PipelineSonyFrame((CPipelineSonyFrame*)frame);
                    break;

                default:

                    ret = null;
                    break;
            }
            return ret;
        }
    }

    public class PipelineAtomFrame : PipelineApplicationFrame
    {
        #region Abstracts

        internal new unsafe CPipelineAtomFrame* Object
        {
            // Fetches the stored pointer through the RtpFrameHandle view of this object and
            // reinterprets it as the atom frame type.
            get { return (CPipelineAtomFrame*)((RtpFrameHandle)this).Object; }
        }

        #endregion

        #region Constructors

        internal unsafe PipelineAtomFrame(CPipelineAtomFrame* frame)
            : base((CPipelineApplicationFrame*)frame)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a reference to the atom specified by the
        /// enumeration member.
        /// </summary>
        /// <returns>A pointer to the specified atom item.</returns>
        public unsafe Obratia.Managed.Media.Atom GetAtom(Media.AtomType type)
        {
            Media.Atom ret = null;

            // A null atom from the native call is still wrapped, so the result is never null.
            CAtom* atom = Module1.PipelineAtomFrameGetAtom(Object, (uint)type);

            switch (type)
            {
                // Sony atoms get the DefaultAtom wrapper; every other type gets the plain Atom
                // wrapper.
                case Media.AtomType.Sony:
                    ret = new Media.DefaultAtom((CDefaultAtom*)atom);
                    break;

                default:
                    ret = new Media.Atom(atom);
                    break;
            }
            // The reference from PipelineAtomFrameGetAtom is dropped once the wrapper exists, so
            // the returned wrapper must hold its own reference for the atom to stay alive.
            if (atom != null)
            {
                Module1.ObjectDestroy((CObject*)atom);
                atom = null;
            }
            return ret;
        }

        #endregion

    }

    public class PipelineSonyFrame : PipelineApplicationFrame
    {
        #region Abstracts

        internal new unsafe CPipelineSonyFrame* Object
        {
            // Same path as the atom frame: the pointer stored by RtpFrameHandle, reinterpreted as
            // the Sony frame type.
            get { return (CPipelineSonyFrame*)((RtpFrameHandle)this).Object; }
        }

        #endregion

        #region Constructors

        internal unsafe PipelineSonyFrame(CPipelineSonyFrame* frame)
            : base((CPipelineApplicationFrame*)frame)
        {
        }

        #endregion
    }

    public class PipelineAtomProfile : PipelineRtpProfile
    {
        #region Abstracts

        /// <summary>
        /// Same narrowing as the other profiles; disposal below only forwards to
        /// PipelineRtpProfile.
        /// </summary>
        internal new unsafe CPipelineAtomProfile* Object
        {
            get { return (CPipelineAtomProfile*)base.Object; }
        }

        #endregion

        #region Constructors

        internal unsafe PipelineAtomProfile(CPipelineAtomProfile* pointer)
            : base((CPipelineRtpProfile*)pointer)
        {
        }

        #endregion

        protected override void Dispose(bool managed)
        {
            if (managed)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
