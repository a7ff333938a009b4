/*
 * Holds one network peer's interface index, service name, type, domain, address and port. Identity
 * rests on Name alone, and the platform checks compare Type with fixed service-type strings.
 */
using System;
using System.Net;

namespace DrataZo.IO
{
    public class PeerData
    {
        public int InterfaceIndex;
        public String Name;
        public String Type;
        public String Domain;
        public IPAddress Address;
        public int Port;

        public override String ToString()
        {
            return Name;
        }

        public override bool Equals(object other) 
        {
			var equals = false;
            if (other != null)
            {
				if (this == other)
				{
					equals = true;
				}
				else if (other is PeerData)
                {
                    PeerData d = (PeerData)other;
                    // Address and port are ignored, so entries with equal Name compare equal.
                    equals = (Name == d.Name);
                }
            }

			return equals;
        }

        public override Int32 GetHashCode()
        {
            // Name must be set before hashing, because a null Name throws here.
            return Name.GetHashCode();
        }

        public bool isIOS()
        {
            // The match is exact and case-sensitive, trailing dot included.
            return Type == "_IPhoneGSViewer._tcp." || Type == "_IPadGSViewer._tcp.";
        }

        public bool isAndroid()
        {
            return Type == "_AndroidGSViewer._tcp.";
        }
    }
}
