using System;
using System.Collections;
using System.Threading;
using System.Runtime.CompilerServices;

namespace QueuedMessages
{
  class QueuedMsgDemo
  {
    // thread Queue to communicate between threads

    private volatile Queue threadQ = null;

    // constructor

    private QueuedMsgDemo()  // private constructor ensures creation via Main()
    {
      threadQ = new Queue();
    }

    // enQ acquires lock while enqueuing

     [MethodImpl(MethodImplOptions.Synchronized)]
    void enQ(string msg)
    {
      threadQ.Enqueue(msg);
    }

    // deQ acquires lock while dequeuing

     [MethodImpl(MethodImplOptions.Synchronized)]
    string deQ()
    {
      // Synchronized locks this instance, so enQ and deQ never run together.
      return (string)threadQ.Dequeue();
    }

    // thread procedure used by child thread

    void ThreadProc()
    {
      string msg = "";
      do
      {
        // handle empty queue errors with delays

        while (threadQ.Count == 0)
          Thread.Sleep(100);

        // Only this thread dequeues, so the queue cannot empty between the Count check and deQ,
        // which would throw on an empty Queue.
        msg = deQ();
        Console.Write("\n    received {0}, Queue Length = {1}", msg, threadQ.Count);
        Thread.Sleep(100);  // pretend to be busy
      }
      while (msg != "end");
    }

    // startup creates queue, starts child thread and enqueues 50 messages

    [STAThread]
    static void Main(string[] args)
    {
      Console.Write("\n  Demonstrate Threads Communicating through a Queue ");
      Console.Write("\n ===================================================\n");

      QueuedMsgDemo qmsg = new QueuedMsgDemo();

      Thread childThrd = new Thread(qmsg.ThreadProc);
      childThrd.Start();

      string msg = "";

      for (int i = 0; i < 50; i++)
      {
        msg = "message #" + i.ToString();
        Console.Write("\n  Sending {0},", msg);
        qmsg.enQ(msg);
        Thread.Sleep(50);
      }

      // The worker stops only on "end"; because the queue is FIFO, all fifty messages print first.
      qmsg.enQ("end");
      // After Join the reported state is Stopped.
      childThrd.Join();  // wait until the child returns

      Console.Write("\n\n  child thread state = {0}\n\n", childThrd.ThreadState);
    }
  }
}
