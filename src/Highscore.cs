/*
 * Holds one high-score entry and converts it to and from a semicolon-separated string
 * (Encode/Decode) and a network packet (Write/Read), both in the field order When ticks, Gamer,
 * Score, Message. Decode, Write and Read report failure by returning false after tracing the
 * exception message prefixed with HighscoreComponent.HostType.
 */
using System;
using Microsoft.Xna.Framework.Net;

namespace AvatarWrapper
{
    public class Highscore : IComparable<Highscore>
    {
        public DateTime When;
        public string Gamer;
        public long Score;
        public string Message;

        public bool IsLocal = false;
        

        public string Encode()
        {
            // A Gamer or Message containing ';' produces more than four fields, which Decode then
            // rejects.
            return string.Format("{0};{1};{2};{3}", When.Ticks, Gamer, Score, Message);
        }

        public bool Decode(string str)
        {
            try
            {
                if (str == null)
                    return false;
                string[] elems = str.Split(';');
                if (elems.Length != 4)
                    return false;
                // A parse failure throws and is caught below, returning false; any fields assigned
                // before the failure keep their new values.
                When = new DateTime(long.Parse(elems[0]));
                Gamer = elems[1];
                Score = long.Parse(elems[2]);
                Message = elems[3];
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("{0}: {1}", HighscoreComponent.HostType, ex.Message));
                return false;
            }
        }

        public bool Write(PacketWriter wr)
        {
            try
            {
                // Truncation to 32 characters changes the object itself, not just what is sent. A
                // null Gamer or Message throws here, before anything is written, and is reported
                // as false.
                if (Gamer.Length > 32)
                    Gamer = Gamer.Substring(0, 32);
                if (Message.Length > 32)
                    Message = Message.Substring(0, 32);

                wr.Write(When.Ticks);
                wr.Write(Gamer);
                wr.Write(Score);
                wr.Write(Message);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("{0}: {1}", HighscoreComponent.HostType, ex.Message));
                return false;
            }
            return true;
        }

        public bool Read(PacketReader rd)
        {
            try
            {
                // Reads must follow the order Write uses: Int64 ticks, string, Int64, string.
                When = new DateTime(rd.ReadInt64());
                Gamer = rd.ReadString();
                Score = rd.ReadInt64();
                Message = rd.ReadString();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("{0}: {1}", HighscoreComponent.HostType, ex.Message));
                return false;
            }
            return true;
        }

        #region IComparable<Highscore> Members

        /// <summary>
        /// Orders entries for a descending sort: the higher score first, then the later When, then
        /// Gamer in reverse string order, with null placed after any entry. Example: this entry
        /// with 500 against another with 300 returns -1, so this entry sorts first.
        /// </summary>
        public int CompareTo(Highscore other)
        {
            if (other == null)
                return -1;
            if (other.Score > Score)
                return 1;
            if (other.Score < Score)
                return -1;
            if (other.When > When)
                return 1;
            if (other.When < When)
                return -1;
            return other.Gamer.CompareTo(Gamer);
        }

        #endregion
    }
}
