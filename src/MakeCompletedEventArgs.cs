/*
 * Holds two strings, VMP and PRTP, which are fixed at construction and exposed through getter-only
 * properties.
 */
using System;

namespace PrtpIF
{
    class MakeCompletedEventArgs
    {
        public MakeCompletedEventArgs(string vmp, string prtp)
        {
            VMP = vmp;
            PRTP = prtp;
        }

        public String VMP { get; private set; }
        public String PRTP { get; private set; }
    }
}
