/*
 * Wraps the native storage models. A base holds the storage reference through StorageModelHandle,
 * and the direct-attached, network-attached and storage-area-network kinds narrow the pointer
 * type. Only the network-attached kind adds an operation, which sets a temporary path. Every
 * Dispose override forwards both paths to the base, which drops the native reference.
 */
using System;
using System.Runtime.CompilerServices;
using Obratia.Dib;

namespace Obratia.Managed.Pipeline
{
    /// <summary>
    /// This implements a basic storage access model.
    /// </summary>
    public class PipelineStorageModel : StorageModelHandle
    {
        #region Constructors

        /// <summary>
        /// Protected rather than internal, so only subclasses can wrap a pointer; the base adds its
        /// own reference when the pointer is not null.
        /// </summary>
        protected unsafe PipelineStorageModel(CPipelineStorageModel* pointer)
            : base(pointer)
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

    public class PipelineDirectAttachedStorage : PipelineStorageModel
    {
        /// <summary>
        /// A cast over the same address, which assumes the constructor was given a direct-attached
        /// storage pointer.
        /// </summary>
        internal new unsafe CPipelineDirectAttachedStorage* Object
        {
            get { return (CPipelineDirectAttachedStorage*)base.Object; }
        }

        internal unsafe PipelineDirectAttachedStorage(CPipelineDirectAttachedStorage* pointer)
            : base((CPipelineStorageModel*)pointer)
        {
        }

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

    public class PipelineNetworkAttachedStorage : PipelineStorageModel
    {
        #region Internal properties

        internal new unsafe CPipelineNetworkAttachedStorage* Object
        {
            get { return (CPipelineNetworkAttachedStorage*)base.Object; }
        }

        #endregion

        #region Constructors

        internal unsafe PipelineNetworkAttachedStorage(CPipelineNetworkAttachedStorage* pointer)
            : base((CPipelineStorageModel*)pointer)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setter only; the value is converted to the native string type before its pointer is
        /// passed on.
        /// </summary>
        public unsafe string TemporaryPath
        {
            set
            {
                String text = String.FromString(value);
                // The pointer comes from the local text, so the native side must copy the path
                // before text can be collected.
                Module1.NetworkAttachedStorageSetPath(Object, Module1.StringGetSBytePointer(text.Object));
            }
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

    public class PipelineStorageAreaNetwork : PipelineStorageModel
    {
        #region Internal properties

        internal new unsafe CPipelineStorageAreaNetwork* Object
        {
            get { return (CPipelineStorageAreaNetwork*)base.Object; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Like the other kinds, it only narrows the pointer and adds no behaviour.
        /// </summary>
        internal unsafe PipelineStorageAreaNetwork(CPipelineStorageAreaNetwork* pointer)
            : base((CPipelineStorageModel*)pointer)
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
