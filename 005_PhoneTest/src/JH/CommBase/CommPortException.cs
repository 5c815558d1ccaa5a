/*
 * Exception for serial port failures, carrying a message or wrapping another exception as its
 * cause.
 */
using System;

namespace JH.CommBase
{
    public class CommPortException:ApplicationException
    {
        public CommPortException(string desc)
            :base(desc)
        {
        }

        public CommPortException(Exception e)
            : base("Receive Thread Exception", e)
        {
        }
    }
}
