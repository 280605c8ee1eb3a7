namespace Obratia.Managed {
	public class Runtime {

        /// <summary>
        /// Exposes Module1.LiveRecords exactly as stored, read again on every access.
        /// </summary>
        public static int Instances
        { get { return Module1.LiveRecords; } }

    }
}
