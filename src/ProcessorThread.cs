/*
 * Keeps a static 16-slot queue of chunks paired with activities, filled by subscribeChunk, and
 * starts a new thread each time a ProcessorThread is constructed.
 */
using System.Threading;

public class ProcessorThread {
    private const int QUEUE_LENGTH = 16;
    
    private ThreadStart childReference;
    private Thread childThread;
    private bool threadCreated;
    
    /// <summary>
    /// A slot whose activity is none counts as free; being static, the queue is shared by every
    /// instance.
    /// </summary>
    public static ChunkWithActivity[] chunksForProcessing = new ChunkWithActivity[QUEUE_LENGTH];
    public static bool[] chunksDone = new bool[QUEUE_LENGTH];
  
    public ProcessorThread() {
        createChildThread();
        threadCreated = true;
    }
  
    /// <summary>
    /// Takes the first free slot in index order; if all 16 are in use, the chunk is not stored and
    /// nothing signals it.
    /// </summary>
    public static void subscribeChunk(Chunk c, ChunkActivity activity) {
        // check the queue for an empty slot
        for (int i = 0; i < QUEUE_LENGTH; i++) {
            // if the slot is empty, store it and break
            if (chunksForProcessing[i].ca == ChunkActivity.none) {
                chunksForProcessing[i].c = c;
                chunksForProcessing[i].ca = activity;
                break;
            }
        }
    }
  
    ~ProcessorThread() { }
  
    public static void runChildThread() {
        
    }
  
    public void createChildThread() {
        childReference = new ThreadStart(runChildThread);
        childThread = new Thread(childReference);
        childThread.Start();
    }
}
