/*
 * Event argument that carries a single typed value in Data.
 */
using System;

namespace TimeRecorder.Classes
{
    public class TEventArgs<T> : EventArgs
    {
        public T Data { get; internal set; }

        public TEventArgs(T data)
        {
            Data = data;
        }
    }
}
