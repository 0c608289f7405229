/*
 * Holds a visitor's notes as a DataSet with one table, Note, of typed NoteRow rows. The
 * constructor adds the table before anything is read, so FromXml fills that fixed schema, and
 * callers read rows through Note, its indexer or the NoteRow properties.
 */
using System;
using System.Data;
using System.IO;

namespace LiveSupport
{
    /// <summary>
    /// A visitor's data as the server sends it with CUSTOMERDATA: a typed DataSet whose GetXml
    /// reads &lt;CustomerData&gt;&lt;Note&gt;&lt;NoteText/&gt;&lt;CreatedBy/&gt;&lt;CreateTime/&gt;&lt;/Note&gt;...&lt;/CustomerData&gt;.
    /// </summary>
    public class CustomerData : DataSet
    {
        private NoteDataTable _note;

        public CustomerData()
        {
            // The set's name matches the root element of the xml it reads.
            this.DataSetName = "CustomerData";
            _note = new NoteDataTable();
            this.Tables.Add(_note);
        }

        public NoteDataTable Note
        {
            get { return _note; }
        }

        /// <summary>
        /// Adds the rows of the xml to this set.
        /// </summary>
        public void FromXml(string xml)
        {
            // IgnoreSchema skips any inline schema and fills the Note table made in the
            // constructor; elements that match no table or column are dropped. Rows are appended,
            // so a second call keeps the first call's rows as well.
            this.ReadXml(new StringReader(xml), XmlReadMode.IgnoreSchema);
        }

        public class NoteDataTable : DataTable
        {
            public NoteDataTable()
                : base("Note")
            {
                Columns.Add("NoteText", typeof(string));
                Columns.Add("CreatedBy", typeof(string));
                Columns.Add("CreateTime", typeof(DateTime));
            }

            public int Count
            {
                get { return Rows.Count; }
            }

            public NoteRow this[int index]
            {
                get { return (NoteRow)Rows[index]; }
            }

            protected override Type GetRowType()
            {
                return typeof(NoteRow);
            }

            /// <summary>
            /// Together with GetRowType this makes ReadXml and NewRow create NoteRow objects, which
            /// the indexer's cast and typed loops over Rows depend on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new NoteRow(builder);
            }
        }

        public class NoteRow : DataRow
        {
            internal NoteRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public string NoteText
            {
                get { return (string)this["NoteText"]; }
                set { this["NoteText"] = value; }
            }

            public string CreatedBy
            {
                get { return (string)this["CreatedBy"]; }
                set { this["CreatedBy"] = value; }
            }

            public DateTime CreateTime
            {
                get { return (DateTime)this["CreateTime"]; }
                set { this["CreateTime"] = value; }
            }
        }
    }
}
