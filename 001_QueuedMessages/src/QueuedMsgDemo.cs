using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections;
using System.Runtime.CompilerServices;

namespace QueuedMessages
{
    class QueuedMsgDemo
    {
        volatile Queue threadQ;
        private QueuedMsgDemo()
        {
            threadQ = new Queue();
        }

        /// <summary>
        /// Synchronized locks on the instance, so enQ, deQ and getCount are mutually exclusive; the
        /// non-generic Queue has no locking of its own.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        void enQ(string msg)
        {
            threadQ.Enqueue(msg);
        }
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        string deQ()
        {
            return (string)threadQ.Dequeue();
        }
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        int getCount()
        {
            return threadQ.Count;
        }

        void ThreadProc()
        {
            string recvdMsg = "";
            bool done = false;
            do
            {
                // Only this thread dequeues, so once the count is nonzero the deQ below always
                // finds an item.
                while (getCount() == 0)  // waiting for queue to have some content
                {
                    Thread.Sleep(100);
                }

                recvdMsg = deQ();        // retrieve the message
                // threadQ.Count is read here without going through getCount, so it is not under
                // the lock and may already include messages enqueued after this dequeue.
                Console.Write("\n    received {0}, Queue Length = {1}", recvdMsg, threadQ.Count);
                Thread.Sleep(100);       // wait a bit before retrieving more

                // Exits only when the exact string "end" arrives; every message before it has
                // already been printed.
                done = recvdMsg == "end";
                // do loop terminated by sentinel
            } while (done == false);
        }


        /////////////////////////////////////////////////////////////////////
        // test whether shared Queue can act as message passing channel
        //
        [STAThread]
        static void Main(string[] args)
        {
            Console.Write("\n  Demonstrate Threads Communicating through Synchronized Queue ");
            Console.Write("\n ==============================================================\n");

            // start child thread

            QueuedMsgDemo demo = new QueuedMsgDemo();
            Thread t = new Thread(demo.ThreadProc);
            t.Start();

            // send fifty messages to child thread and then an "end" sentinel
            string msg = "";
            for (int i = 0; i < 50; ++i)
            {
                msg = "message #" + i.ToString() ;
                Console.Write("\n  Sending {0},", msg);
                demo.enQ(msg);
                Thread.Sleep(50);
            }

            demo.enQ("end");

            // Join blocks until ThreadProc returns, so the state printed next is Stopped.
            t.Join();  // wait for worker thread to terminate

            Console.Write("\n\n  child thread state = {0}\n\n", t.ThreadState.ToString());
        }
    }
}
