/*
 * Holds one sample statement and its description as parsed from the samples file, plus a one-line
 * rendering used when drawing the list.
 */
using System;

namespace PIOLEDBTester
{
    class SQLStmt
    {
        private String stmt;
        private String description;

        public String Stmt
        {
            get
            {
                return this.stmt;
            }
            set
            {
                this.stmt = value;
            }
        }
        public String Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public SQLStmt()
        {}

        public override string ToString()
        {
            return Stmt;
        }

        public String GetFormattedStmt()
        {
            String s = this.stmt;

            // CRLF pairs and tabs become spaces, then runs of spaces collapse until none remain,
            // so "SELECT *\r\n\tFROM t" becomes "SELECT * FROM t".
            s = s.Replace("\r\n", " ").Replace("\t", " ");
            while(s. Contains("  "))
                s = s.Replace("  ", " ");
            return s;
        }
    }
}
