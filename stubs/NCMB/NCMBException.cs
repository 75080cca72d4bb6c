// Stand-in for the NCMB mobile backend SDK: the error that its calls reply with.
using System;

namespace NCMB
{
    public class NCMBException : Exception
    {
        public NCMBException(string message) : base(message)
        {
        }

        public string ErrorMessage
        {
            get { return Message; }
        }
    }
}
