/*
 * Platform hooks for the iBoxDB library: thread and replication settings, a sequential For loop,
 * deletion of database files by ID, and a setup call that keeps FileStream referenced for
 * ahead-of-time builds.
 */
using iBoxDB.LocalServer.IO;
using BoxSystem.Platform;


namespace iBoxDB
{
    public class DBPlatform
    {
        public class Config : iBoxDB.LocalServer.IO.BoxFileStreamConfig { }
        static public int Speed_ThreadCount = 200 * 100;
        static public int Replication_ThreadCount = 200;
        static public int Replication_Time = 10;
        static public void SetStorage()
        {
            Xamarin_IL2CPP_MakeSureClassesAreLinked();
        }
        public delegate void FRun(int i);
        /// <summary>
        /// Calls run for each i from start to end-1, in order, on the calling thread; nothing runs
        /// when end &lt;= start.
        /// </summary>
        static public void For(int start, int end, FRun run)
        {
            for (int i = start; i < end; ++i)
                run(i);
        }
        
        static public void DeleteDB()
        {
            iBoxDB.DBDebug.DDebug.DeleteDBFiles(new long[] { 1 , 10 , 20 , -10}, (string)null, (FileAction)null);
        }

        static private void Xamarin_IL2CPP_MakeSureClassesAreLinked()
        {
            // Two boxed ints are never the same object, so this branch never runs; it only leaves
            // a FileStream constructor reference in the code so the linker keeps it.
            if (object.ReferenceEquals(1, 2))
            {
                new System.IO.FileStream(string.Empty, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite, 1);
            }
        }
    }

} //namespace 
