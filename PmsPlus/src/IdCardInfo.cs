/*
 * Plain data holder for identity card details, with a nullable birthday and the photo kept as raw
 * bytes.
 */
using System;

namespace PmsPlus
{
    public class IdCardInfo
    {
        public string name { get; set; }

        public short sex { get; set; }

        public string certNo { get; set; }

        public string address { get; set; }

        public DateTime? birthday { get; set; }

        public string nation { get; set; }

        public Byte[] photo { get; set; }
    }
}
