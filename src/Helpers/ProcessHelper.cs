using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Helpers
{
    /// <summary>
    /// A running process, shown in the list by its name.
    /// </summary>
    public class Task
    {
        public Task(string name)
        {
            Name = name;
        }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Memory of the device in MB.
    /// </summary>
    public class Memory
    {
        public long TotalMemory { get; set; }
        public long AvailMemory { get; set; }
    }

    public static class ProcessHelper
    {
        public static List<Task> getProcesses()
        {
            List<Task> tasks = new List<Task>();
            foreach (Process process in Process.GetProcesses())
            {
                tasks.Add(new Task(process.ProcessName));
            }
            return tasks;
        }

        // The device reports its memory in kB, one value a line ("MemTotal:  8056932 kB").
        public static Memory getMemory()
        {
            Memory memory = new Memory();
            foreach (string line in File.ReadAllLines("/proc/meminfo"))
            {
                string[] parts = line.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts[0] == "MemTotal:")
                    memory.TotalMemory = long.Parse(parts[1]) / 1024;
                else if (parts[0] == "MemAvailable:")
                    memory.AvailMemory = long.Parse(parts[1]) / 1024;
            }
            return memory;
        }
    }
}
