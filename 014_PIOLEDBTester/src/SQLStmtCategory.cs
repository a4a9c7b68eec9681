/*
 * A named group of sample statements; the parser adds SQLStmt objects to Stmts, and ToString
 * returns Name so a ListBox shows the category by name.
 */
using System.Collections;
using System;

namespace PIOLEDBTester
{
    class SQLStmtCategory
    {
        private String name;
        private ArrayList stmts;

        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                this.name = value;
            }
        }
        public ArrayList Stmts
        {
            get
            {
                return this.stmts;
            }
            set
            {
                this.stmts = value;
            }
        }

        public SQLStmtCategory()
        {
            // Stmts starts as an empty list so callers can Add to it and check Count without a
            // null test.
            this.stmts = new ArrayList();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
