/*
 * Wraps a native movie reader and reuses PipelineReader's reference handling unchanged.
 */
using Obratia.Dib;
using Obratia.Managed;

namespace Obratia.Managed.Pipeline
{	
	public class PipelineMovReader : PipelineReader
	{
		unsafe internal PipelineMovReader( CPipelineMovReader* @internal ) : base( (CPipelineReader*) @internal ) { }
	}
}
