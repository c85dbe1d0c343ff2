using System;
using NorveRa;

namespace CalneRix
{
	/// <summary>
	/// The file extension and the graph attachment that write each recording format.
	/// </summary>
	public static class RecordingFileTypeUtilities
	{
		/// <summary>
		/// The extension with its leading dot, such as ".ts".
		/// </summary>
		public static string GetExtension(RecordingFileType type)
		{
			switch (type)
			{
				case RecordingFileType.StreamBuffer:
					return ".dvr-ms";
				default:
					return ".ts";
			}
		}

		/// <summary>
		/// The attachment that writes the service in the format. Windows' stream buffer engine is not
		/// here, so a stream buffer recording cannot be made.
		/// </summary>
		public static FileSinkAttachment GetAttachment(RecordingFileType type, Service service)
		{
			if (type == RecordingFileType.StreamBuffer)
				throw new NotSupportedException("The stream buffer engine is not available");
			return new FileSinkAttachment(service);
		}
	}
}
