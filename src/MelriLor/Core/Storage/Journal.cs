using System;
using System.Collections.Generic;
using System.IO;

namespace MelriLor.Core.Storage
{
    // A file of key/value store commands, one a line: ["set", key, value] or ["remove", key].
    public class Journal
    {
        private const string SetCommand = "set";
        private const string RemoveCommand = "remove";

        internal Journal(string filePath)
        {
            FilePath = filePath;
        }

        internal string FilePath { get; private set; }

        public Reader OpenRead()
        {
            return new Reader(FilePath);
        }

        // A null value appends a remove command.
        internal void Append(string key, KeyValue value)
        {
            try
            {
                CreateFolder();
                File.AppendAllText(FilePath, Command(key, value) + "\n");
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is UnauthorizedAccessException))
                {
                    throw;
                }
                Log.Error("Journal: could not write to " + FilePath + ": " + e.Message);
            }
        }

        // Replaces the file by one set command for each key.
        internal void Write(IDictionary<string, KeyValue> values)
        {
            string temporaryPath = FilePath + ".new";
            try
            {
                CreateFolder();
                using (StreamWriter writer = new StreamWriter(temporaryPath))
                {
                    foreach (KeyValuePair<string, KeyValue> pair in values)
                    {
                        writer.Write(Command(pair.Key, pair.Value) + "\n");
                    }
                }
                File.Move(temporaryPath, FilePath, true);
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is UnauthorizedAccessException))
                {
                    throw;
                }
                Log.Error("Journal: could not write " + FilePath + ": " + e.Message);
            }
        }

        private void CreateFolder()
        {
            string folder = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        private static string Command(string key, KeyValue value)
        {
            List<object> command = value == null
                ? new List<object> { RemoveCommand, key }
                : new List<object> { SetCommand, key, value.ToData() };
            return JSON.Serialise(command);
        }

        private static bool TryParse(string line, out KeyValuePair<string, KeyValue> command)
        {
            command = default(KeyValuePair<string, KeyValue>);
            List<object> parts = JSON.Deserialise(line) as List<object>;
            if (parts == null || parts.Count < 2 || !(parts[1] is string))
            {
                return false;
            }
            string key = (string)parts[1];
            if (RemoveCommand.Equals(parts[0]) && parts.Count == 2)
            {
                command = new KeyValuePair<string, KeyValue>(key, null);
                return true;
            }
            if (!SetCommand.Equals(parts[0]) || parts.Count != 3)
            {
                return false;
            }
            try
            {
                command = new KeyValuePair<string, KeyValue>(key, KeyValue.FromData(parts[2]));
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public class Reader : IDisposable
        {
            private StreamReader m_reader;

            internal Reader(string filePath)
            {
                try
                {
                    m_reader = new StreamReader(filePath);
                }
                catch (Exception e)
                {
                    if (!(e is IOException || e is UnauthorizedAccessException))
                    {
                        throw;
                    }
                    Log.Error("Journal: could not open " + filePath + ": " + e.Message);
                }
            }

            // Replays every command into the key/value store; returns false, changing nothing,
            // if the file can't be read or any line is not a command.
            public bool ExecuteCommands()
            {
                if (m_reader == null)
                {
                    return false;
                }
                List<KeyValuePair<string, KeyValue>> commands = new List<KeyValuePair<string, KeyValue>>();
                string line;
                while ((line = m_reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    KeyValuePair<string, KeyValue> command;
                    if (!TryParse(line, out command))
                    {
                        Dispose();
                        return false;
                    }
                    commands.Add(command);
                }
                Dispose();
                KeyValueStorage.Execute(commands);
                return true;
            }

            public void Dispose()
            {
                if (m_reader != null)
                {
                    m_reader.Dispose();
                    m_reader = null;
                }
            }
        }
    }
}
