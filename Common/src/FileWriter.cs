/*
 * Keeps one append-mode text stream open on a file and routes every operation through a single
 * lock object. The constructor creates the parent directory if needed and opens the stream.
 * Appends write a line and flush. Clearing closes the stream, truncates the file and reopens it.
 * Close and Dispose release the stream and set it to null, after which appends do nothing.
 * Failures inside the locked blocks are written to the console and swallowed, except in Open,
 * which rethrows them.
 */
namespace Common
{
    public class FileWriter : IDisposable
    {
        /// <summary>
        /// Null while closed; every method checks it before use, which is why appends after Close
        /// or Dispose silently drop their content.
        /// </summary>
        private StreamWriter _streamWriter;

        public string FilePath { get; private set; }
        /// <summary>
        /// Monitor locks are reentrant, so ClearFile can call CloseAsync and OpenAsync while
        /// already holding this lock on the same thread.
        /// </summary>
        private readonly object _lock = new object();

        public FileWriter(string filePath)
        {
            if(String.IsNullOrEmpty(filePath)) 
            { 
                throw new ArgumentNullException(nameof(filePath));
            }

            // GetDirectoryName returns null for a root path and an empty string for a bare name
            // such as "log.txt"; both cases skip directory creation.
            string directory = Path.GetDirectoryName(filePath) ?? String.Empty;

            if (!String.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            FilePath = filePath;
            Open();
        }

        public void ClearFile()
        {
            lock (_lock)
            {
                try
                {
                    if (_streamWriter is not null)
                    {
                        // The stream must be closed before truncating, because it was opened with
                        // FileShare.Read and would block File.WriteAllText from opening the file
                        // for writing.
                        CloseAsync().Wait();
                        File.WriteAllText(FilePath, String.Empty);
                        OpenAsync().Wait();
                    }
                    else
                    {
                        // With no open stream the file is only truncated (or created if missing)
                        // and the writer stays closed afterwards.
                        File.WriteAllText(FilePath, String.Empty);
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error clearing file: " + ex.Message);
                }
            }
        }

        public void AppendAllTextToFile(string content)
        {
            lock (_lock)
            {
                try
                {
                    // When the writer is closed the content is discarded without any error or log
                    // message.
                    if (_streamWriter is not null)
                    {
                        _streamWriter.WriteLine(content);
                        _streamWriter.Flush();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error appending text to file: " + ex.Message);
                }
            }

        }

        public void Close()
        {
            lock (_lock)
            {
                try
                {
                    if (_streamWriter is not null)
                    {
                        _streamWriter.Flush();
                        _streamWriter.Close();
                        _streamWriter = null;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error closing file: " + ex.Message);
                }
            }
        }

        public Task CloseAsync()
        {
            // A completed task is returned when the writer is already closed or when closing
            // throws.
            var returnTask = Task.CompletedTask;
            lock (_lock)
            {
                try
                {
                    if (_streamWriter is not null)
                    {
                        returnTask = _streamWriter.FlushAsync();
                        _streamWriter.Close();
                        _streamWriter = null;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error closing file: " + ex.Message);
                }
            }
            return returnTask;
        }

        public void Open()
        {
            lock (_lock)
            {
                try
                {
                    if (_streamWriter is null)
                    {
                        // FileMode.Append creates a missing file and positions at its end;
                        // FileShare.Read lets other processes read the file while it is held;
                        // AutoFlush pushes each WriteLine through at once.
                        _streamWriter = new StreamWriter(new FileStream(FilePath, FileMode.Append, FileAccess.Write, FileShare.Read)) { AutoFlush = true };
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error opening file: " + ex.Message);
                    // Rethrown so the constructor fails instead of yielding an object with no
                    // stream.
                    throw;
                }
            }
        }

        public Task OpenAsync()
        {
            lock (_lock)
            {
                try
                {
                    if (_streamWriter is null)
                    {
                        // Unlike Open, failures are only logged, so a failed reopen inside
                        // ClearFile leaves the writer closed and later appends are dropped.
                        _streamWriter = new StreamWriter(new FileStream(FilePath, FileMode.Append, FileAccess.Write, FileShare.Read)) { AutoFlush = true };
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error opening file: " + ex.Message);
                }
            }
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            lock (_lock)
            {
                try
                {
                    if (_streamWriter is not null)
                    {
                        _streamWriter.Flush();
                        _streamWriter.Dispose();
                        _streamWriter = null;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error disposing file writer: " + ex.Message);
                }
            }
        }
    }
}
