/*
 * Every public method opens its own connection through Open, which also runs the CREATE TABLE IF
 * NOT EXISTS statements, so the first call on a new file builds both tables. Select turns any
 * failure into null, while Execute and the write methods let exceptions reach the caller. Payment
 * writes go through Record, which binds the same ten named values for each statement.
 * UpdateDataStatus and UpdateDataStatusResponse find rows by token_id, the value InsertPending
 * stores. DqrColumns drives both the layout table's schema and its insert.
 */
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// The program's SQLite record, a file next to the program whose tables are created on first
    /// use: the transactions (YesBankLiveAmazonTransTBL) and the dynamic-QR layout rows
    /// (DqrMatrixTbl).
    /// A final payment result goes to response, an interim one to status_response.
    /// </summary>
    public static class Database
    {
        /// <summary>
        /// Built from Application.StartupPath, so the database sits in the executable's folder
        /// whatever the current working directory is.
        /// </summary>
        public static readonly string FilePath = Path.Combine(Application.StartupPath, "QrDisplayPaymentGateway.db");

        /// <summary>
        /// Every column but id is TEXT, so amounts and dates are stored and compared as strings.
        /// token_id, which the update methods match on, carries no unique constraint.
        /// </summary>
        private const string TransColumns = "(id INTEGER PRIMARY KEY AUTOINCREMENT, local_transaction_id TEXT, transaction_id TEXT, rrn TEXT, Token TEXT, amount TEXT, "
            + "created_date TEXT, PaymentType TEXT, token_id TEXT, paid_amount TEXT, order_id TEXT, utr TEXT, response TEXT, status_response TEXT)";

        /// <summary>
        /// This order fixes both the table's column order and the parameter names in InsertDQRTbl.
        /// That method pairs this array index by index with its own values array, so a column added
        /// here needs a value at the same position there. CREATE TABLE IF NOT EXISTS does not add a
        /// new column to a file whose table already exists.
        /// </summary>
        private static readonly string[] DqrColumns = { "CreatedDate", "CategoryName", "DQRName", "AddQr", "ImageWidth", "ImageHeight", "Center",
            "ImagePositionX", "ImagePositionY", "ExampleText", "FontFamily", "FontColor", "FontSize", "TextPositionX", "TextPositionY", "Name",
            "FileName", "SavePath", "Extra1", "Extra2", "Extra3", "Extra4", "Extra5", "Extra6", "Extra7", "Extra8" };

        /// <summary>
        /// Returns an open connection that the caller must dispose. The schema statements run on
        /// every open.
        /// </summary>
        private static SQLiteConnection Open()
        {
            SQLiteConnection con = new SQLiteConnection("Data Source=" + FilePath);
            con.Open();
            // Both CREATE statements run as one command text. string.Join with " TEXT, " plus the
            // final " TEXT" types every layout column, giving "CreatedDate TEXT, CategoryName
            // TEXT, ..., Extra8 TEXT".
            using (SQLiteCommand cmd = new SQLiteCommand("CREATE TABLE IF NOT EXISTS YesBankLiveAmazonTransTBL " + TransColumns
                + "; CREATE TABLE IF NOT EXISTS DqrMatrixTbl (id INTEGER PRIMARY KEY AUTOINCREMENT, " + string.Join(" TEXT, ", DqrColumns) + " TEXT)", con))
            {
                cmd.ExecuteNonQuery();
            }
            return con;
        }

        /// <summary>The rows the query gives, or null when it fails.</summary>
        public static DataTable Select(string sql)
        {
            // A failed Open, bad SQL or any other exception comes back as null. Callers must
            // therefore test for null; a query that matches nothing still returns a table with
            // zero rows.
            try
            {
                using (SQLiteConnection con = Open())
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(sql, con))
                {
                    DataTable table = new DataTable();
                    adapter.Fill(table);
                    return table;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>Runs a statement that gives no rows; returns the number of rows it changed.</summary>
        public static int Execute(string sql)
        {
            // Unlike Select, failures here are thrown to the caller.
            using (SQLiteConnection con = Open())
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Stores a final payment result in table: the row of tokenId gets the response and the
        /// payment's fields, or a row is added when table has none.
        /// </summary>
        public static void UpdateDataStatus(string table, string tokenId, string response, string paymentType, string orderId, string utr, string txnId,
            string rrn, string token, string amount, string createdDate)
        {
            using (SQLiteConnection con = Open())
            {
                // The UPDATE's changed-row count picks the path. A count of 0 means no row has
                // this token_id, so the INSERT below adds one with the same values. When several
                // rows share the token_id, all of them are overwritten. table is pasted into the
                // SQL text, so it must name a table with the transaction columns.
                if (Record(con, "UPDATE " + table + " SET response = @response, PaymentType = @paymentType, order_id = @orderId, utr = @utr, transaction_id = @txnId, "
                    + "rrn = @rrn, Token = @token, amount = @amount, created_date = @createdDate WHERE token_id = @tokenId",
                    tokenId, response, paymentType, orderId, utr, txnId, rrn, token, amount, createdDate) == 0)
                {
                    // The added row leaves local_transaction_id, paid_amount and status_response
                    // null.
                    Record(con, "INSERT INTO " + table + " (token_id, response, PaymentType, order_id, utr, transaction_id, rrn, Token, amount, created_date) "
                        + "VALUES (@tokenId, @response, @paymentType, @orderId, @utr, @txnId, @rrn, @token, @amount, @createdDate)",
                        tokenId, response, paymentType, orderId, utr, txnId, rrn, token, amount, createdDate);
                }
            }
        }

        /// <summary>Stores an interim payment response on the transaction row of tokenId.</summary>
        public static void UpdateDataStatusResponse(string tokenId, string response, string paymentType, string orderId, string utr, string txnId,
            string rrn, string token, string amount, string createdDate)
        {
            using (SQLiteConnection con = Open())
            {
                // There is no insert fallback. When no row has this token_id, nothing is stored,
                // and the changed-row count is dropped.
                Record(con, "UPDATE YesBankLiveAmazonTransTBL SET status_response = @response, PaymentType = @paymentType, order_id = @orderId, utr = @utr, "
                    + "transaction_id = @txnId, rrn = @rrn, Token = @token, amount = @amount, created_date = @createdDate WHERE token_id = @tokenId",
                    tokenId, response, paymentType, orderId, utr, txnId, rrn, token, amount, createdDate);
            }
        }

        /// <summary>
        /// Statements passed in must refer to the values by these fixed parameter names. Returns
        /// the number of rows the statement changed.
        /// </summary>
        private static int Record(SQLiteConnection con, string sql, string tokenId, string response, string paymentType, string orderId, string utr,
            string txnId, string rrn, string token, string amount, string createdDate)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(sql, con))
            {
                cmd.Parameters.AddWithValue("@tokenId", tokenId);
                cmd.Parameters.AddWithValue("@response", response);
                cmd.Parameters.AddWithValue("@paymentType", paymentType);
                cmd.Parameters.AddWithValue("@orderId", orderId);
                cmd.Parameters.AddWithValue("@utr", utr);
                cmd.Parameters.AddWithValue("@txnId", txnId);
                cmd.Parameters.AddWithValue("@rrn", rrn);
                cmd.Parameters.AddWithValue("@token", token);
                cmd.Parameters.AddWithValue("@amount", amount);
                cmd.Parameters.AddWithValue("@createdDate", createdDate);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Records a payment QR that waits for its result: the central link finds the row by the
        /// order id (lower case) and closes the order's CheckStatus window.
        /// </summary>
        public static void InsertPending(string orderId, string tokenId, string amount, string paymentType)
        {
            using (SQLiteConnection con = Open())
            {
                // local_transaction_id gets the lower-cased order id while order_id keeps its
                // case. The amount fills both amount and paid_amount. created_date is local time
                // in the current culture's default format.
                Record(con, "INSERT INTO YesBankLiveAmazonTransTBL (local_transaction_id, order_id, token_id, amount, paid_amount, PaymentType, created_date) "
                    + "VALUES (lower(@orderId), @orderId, @tokenId, @amount, @amount, @paymentType, @createdDate)",
                    tokenId, "", paymentType, orderId, "", "", "", "", amount, System.DateTime.Now.ToString());
            }
        }

        /// <summary>Adds one dynamic-QR layout row; the values go to DqrMatrixTbl's columns in order.</summary>
        public static void InsertDQRTbl(string createdDate, string categoryName, string dqrName, string addQr, string imageWidth, string imageHeight,
            string center, string imagePositionX, string imagePositionY, string exampleText, string fontFamily, string fontColor, string fontSize,
            string textPositionX, string textPositionY, string name, string fileName, string savePath, string extra1, string extra2, string extra3,
            string extra4, string extra5, string extra6, string extra7, string extra8)
        {
            // Must follow DqrColumns position by position; both hold 26 entries, and Name precedes
            // FileName in each.
            string[] values = { createdDate, categoryName, dqrName, addQr, imageWidth, imageHeight, center, imagePositionX, imagePositionY, exampleText,
                fontFamily, fontColor, fontSize, textPositionX, textPositionY, name, fileName, savePath, extra1, extra2, extra3, extra4, extra5, extra6,
                extra7, extra8 };
            // The text comes from DqrColumns twice: "INSERT INTO DqrMatrixTbl (CreatedDate,
            // CategoryName, ...) VALUES (@CreatedDate, @CategoryName, ...)".
            using (SQLiteConnection con = Open())
            using (SQLiteCommand cmd = new SQLiteCommand("INSERT INTO DqrMatrixTbl (" + string.Join(", ", DqrColumns) + ") VALUES (@"
                + string.Join(", @", DqrColumns) + ")", con))
            {
                for (int i = 0; i < DqrColumns.Length; i++)
                {
                    // Index i pairs each column's parameter with the value at the same position in
                    // values.
                    cmd.Parameters.AddWithValue("@" + DqrColumns[i], values[i]);
                }
                cmd.ExecuteNonQuery();
            }
        }
    }
}
