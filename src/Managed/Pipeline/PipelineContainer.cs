/*
 * Exposes native output containers to managed code. An abstract base holds the container reference
 * and can set the file path. Three concrete kinds add a fixed display name, a typed pointer view
 * and static checks of whether an audio or video format fits that container. The static checks
 * cast their enum arguments to uint and hand them to native functions, so the enum values must
 * match the native ones. Each Dispose override forwards both paths to ContainerHandle, which drops
 * the native reference.
 */
using System;
using System.Runtime.CompilerServices;
using Obratia.Dib;
using Obratia.Managed.Media;

namespace Obratia.Managed.Pipeline
{
    public abstract class PipelineContainer : ContainerHandle
    {
        /// <summary>
        /// Gets the container name.
        /// </summary>
        public abstract string Name
        {
            get;
        }

        #region Constructors

        /// <summary>
        /// Internal, so only code in this assembly builds containers; the base constructor adds its
        /// own reference to the pointer.
        /// </summary>
        internal unsafe PipelineContainer(CPipelineContainer* container)
            : base(container)
        {
        }
        #endregion


        #region Properties

        /// <summary>
        /// Sets the full path name to the file.
        /// </summary>
        public unsafe string Path
        {
            // Setter only; this wrapper gives no way to read the path back.
            set
            {
                String text = String.FromString(value);
                // The native side must copy the name, because text can be collected once this
                // call returns.
                Module1.PipelineContainerSetName(Object, Module1.StringGetSBytePointer(text.Object));
            }
        }

        #endregion

        /// <summary>
        /// Nothing of this class is released here; the finally forwards the managed path to the
        /// base, and the finalizer path goes straight to it.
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

    public class PipelineTifoContainer : PipelineContainer
    {

        #region Constructors

        internal unsafe PipelineTifoContainer(CPipelineTifoContainer* pointer)
            : base((CPipelineContainer*)pointer)
        {
        }

        #endregion

        #region Abstracts

        /// <summary>
        /// Hides the base Object with a narrower pointer type over the same address; the cast
        /// relies on the constructor having been given a CPipelineTifoContainer.
        /// </summary>
        internal new unsafe CPipelineTifoContainer* Object
        {
            get { return (CPipelineTifoContainer*)base.Object; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets the requested TIFO version of the output file.
        /// </summary>
        public unsafe int TifoVersion
        {
            // Reads the native version enum and widens it to int.
            get
            {
                return (int)Module1.TifoContainerGetVersion(Object);
            }
            set
            {
                // The int is cast to the native TifoVersion without a range check, so callers
                // should pass only values that enum defines.
                Module1.TifoContainerSetVersion(Object, (Obratia.Dib.TifoVersion)value);
            }
        }

        /// <summary>
        /// Gets the container name.
        /// </summary>
        public override string Name
        {
            // A fixed label that does not come from the native container.
            get
            {
                return "TIFO";
            }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Static, so it can be asked before any container exists; format becomes a uint, and the
        /// answer is whatever TimeBaseApproxInts returns for the three values.
        /// </summary>
        public static Boolean ContainerSupportsAudio(AudioFormat format, Int32 channels, Int32 rate)
        {
            return Module1.TimeBaseApproxInts((uint)format, channels, rate);
        }

        public static Boolean ContainerSupportsVideo(VideoFormat format, PipelinePresentation.Horizontal horizontal,
            PipelinePresentation.Vertical vertical, double rate)
        {
            // Horizontal and vertical go in as their raw enum values, and rate stays a double.
            return Module1.TimeBaseApproxDouble(
                (uint)format,
                (uint)horizontal,
                (uint)vertical,
                rate
                );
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

    public class PipelineMxfItemContainer : PipelineContainer
    {
        #region Constructors

        internal unsafe PipelineMxfItemContainer(CPipelineMxfItemContainer* pointer)
            : base((CPipelineContainer*)pointer)
        {
        }

        #endregion

        #region Abstracts

        /// <summary>
        /// Same narrowing as the TIFO container, applied to the MXF item container pointer.
        /// </summary>
        internal new unsafe CPipelineMxfItemContainer* Object
        {
            get { return (CPipelineMxfItemContainer*)base.Object; }
        }

        public override string Name
        {
            get
            {
                return "MXF (OP-1a)";
            }
        }


        /// <summary>
        /// Uses the A variants of the native matching functions, while the OP-Atom container uses
        /// the B variants, so each MXF kind is checked by its own native function.
        /// </summary>
        public static Boolean ContainerSupportsAudio(AudioFormat format, Int32 channels, Int32 rate)
        {
            return Module1.RationalMatchesIntsA((uint)format, channels, rate);
        }

        public static Boolean ContainerSupportsVideo(VideoFormat format, PipelinePresentation.Horizontal horizontal,
            PipelinePresentation.Vertical vertical, double rate)
        {
            return Module1.RationalMatchesDoubleA(
                (uint)format,
                (uint)horizontal,
                (uint)vertical,
                rate
                );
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

    public class PipelineMxfAtomContainer : PipelineContainer
    {
        #region Constructors

        internal unsafe PipelineMxfAtomContainer(CPipelineMxfAtomContainer* pointer)
            : base((CPipelineContainer*)pointer)
        {
        }

        #endregion

        #region Abstracts

        internal new unsafe CPipelineMxfAtomContainer* Object
        {
            get { return (CPipelineMxfAtomContainer*)base.Object; }
        }

        public override string Name
        {
            get
            {
                return "MXF (OP-Atom)";
            }
        }

        public static Boolean ContainerSupportsAudio(AudioFormat format, Int32 channels, Int32 rate)
        {
            return Module1.RationalMatchesIntsB((uint)format, channels, rate);
        }

        public static Boolean ContainerSupportsVideo(VideoFormat format, PipelinePresentation.Horizontal horizontal,
            PipelinePresentation.Vertical vertical, double rate)
        {
            return Module1.RationalMatchesDoubleB(
                (uint)format,
                (uint)horizontal,
                (uint)vertical,
                rate
                );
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
