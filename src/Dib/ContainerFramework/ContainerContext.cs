/*
 * An abstract source of streams: a subclass returns a Stream for a given aspect of the container
 * and an index.
 */
using System;
using System.IO;

namespace Obratia.Dib.ContainerFramework
{
    public abstract class ContainerContext
    {
        public enum Aspect
        {
            Interleaved,
            Video,
            Audio,
            Index,
            Metadata
        }

        public abstract Stream OpenStream(ContainerContext.Aspect aspect, int index);
    }
}
