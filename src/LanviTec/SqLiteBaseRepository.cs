/*
 * Stores and reads the app's records in one SQLite file through a single repository class whose
 * methods each open a fresh connection, run one statement or query, then close and dispose it.
 * Reads fill a new DataSet each time, so a table handed out stays intact. The filled table is either
 * handed back to the caller or mapped into model objects. Some schema is created on demand:
 * ReadData adds missing Sessions columns, the AI-assistant methods create their settings, prompts
 * and history tables, and the general-settings methods create their table, each before using it.
 * The templates, QuickReplies, schedules, reminders, warnings and Sessions tables are assumed to
 * exist already.
 */
using MaterialSkin;
using MaterialSkin.Controls;
using Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;

namespace LanviTec
{
    /// <summary>
    /// All methods share the conn, cmd, adapter, ds and dt fields and overwrite them on every call,
    /// so one instance can serve only one call at a time; overlapping calls from several threads
    /// would replace each other's connection, command or result table mid-use. Values reach the SQL
    /// as SQLiteParameter objects, except where a column name, column type or row limit is built
    /// into the SQL text.
    /// </summary>
    public class SqLiteBaseRepository
    {
        /// <summary>
        /// Replaced by a new connection at the start of every method, so no connection is carried
        /// from one call to the next.
        /// </summary>
        private SQLiteConnection conn;
        private SQLiteCommand cmd;
        private SQLiteDataAdapter adapter;
        /// <summary>
        /// Result holder: every query method fills a new DataSet, so that Tables[0] is the table of
        /// the current query and a table returned by an earlier call keeps its rows.
        /// </summary>
        DataSet ds = new DataSet();
        /// <summary>
        /// Points at the most recently filled result table; the query methods return this same
        /// object, and the next query reassigns it.
        /// </summary>
        DataTable dt = new DataTable();
        int id;
        bool isDoubleClick = false;
        /// <summary>
        /// Built once per instance from the system folder path, so every connection of this
        /// instance opens the same db.db file; the version=3 setting is passed through to
        /// System.Data.SQLite.
        /// </summary>
        string connectString = "Data Source=" + Config.GetSysFolderPath() + "\\db.db;version=3";
        public static async void createTable()
        {
        }

        /// <summary>
        /// Adds isLoaded with default 1, so Sessions rows that existed before the column was added
        /// read as loaded. SQLite rejects adding a column that already exists, which is why this
        /// runs only through checkfor_isLoadedColumn after it has counted zero matching columns.
        /// </summary>
        private void create_isLoadedColumn()
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "alter table Sessions add isLoaded int default 1";
            cmd.Connection = conn;
            conn.Open();
            int response = Convert.ToInt32(cmd.ExecuteScalar());
            conn.Close();
            conn.Dispose();
        }

        private void checkfor_isLoadedColumn()
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "SELECT COUNT(*) AS CNTREC FROM pragma_table_info('Sessions') WHERE name='isLoaded'";
            cmd.Connection = conn;
            conn.Open();
            int response = Convert.ToInt32(cmd.ExecuteScalar());
            conn.Close();
            conn.Dispose();
            
            if(response == 0)
            {
                create_isLoadedColumn();
            }
        }
        /// <summary>
        /// Brings Sessions up to the proxy layout column by column: four TEXT columns plus
        /// Proxy_Enabled as int. Each column is checked separately, so a database that has only
        /// some of them gets just the missing ones. setProxyDetails writes all five and needs them
        /// to exist.
        /// </summary>
        private void checkandcreateProxyColumns()
        {
            check_and_Create_Column("Proxy_Server");
            check_and_Create_Column("Proxy_Port");
            check_and_Create_Column("Proxy_UserName");
            check_and_Create_Column("Proxy_Password");
            check_and_Create_Column("Proxy_Enabled", "int");
        }
        private void check_and_Create_Column(string columnName, string type = "TEXT")
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "SELECT COUNT(*) AS CNTREC FROM pragma_table_info('Sessions') WHERE name=@columnName";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@columnName", columnName));
            conn.Open();
            int response = Convert.ToInt32(cmd.ExecuteScalar());
            conn.Close();
            conn.Dispose();

            if (response == 0)
            {
                create_Column(columnName,type);
            }
        }
        
        //gpt section
        public void update_chatGPT_settings(ChatGPTSettingsModel chatGPTSettingsModel)
        {
            // Both AI tables are created first so that the UPDATE and the later prompt writes find
            // their tables, even on a fresh database. The UPDATE matches the settings row by Id
            // and rewrites every column, including sessionId.
            create_gpt_table_ifno_exist();
            create_prompts_table_ifno_exist();
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"update  chatGPTSettings set APIKey=@APIKey,Model=@Model,MaxTokens=@MaxTokens,Temperature=@Temperature,language=@language,sessionId=@sessionId,enableWithMessages=@enableWithMessages,historyLenghth=@historyLenghth where Id=@Id";
            cmd.Connection = conn;
            // Id is bound as text because the settings Id column is text and holds the GUID string
            // that insert_chatGPT_settings generates.
            cmd.Parameters.Add(new SQLiteParameter("@Id", chatGPTSettingsModel.Id.ToString()));
            cmd.Parameters.Add(new SQLiteParameter("@APIKey", chatGPTSettingsModel.APIKey));
           
            cmd.Parameters.Add(new SQLiteParameter("@APIKey", chatGPTSettingsModel.APIKey));
            cmd.Parameters.Add(new SQLiteParameter("@Model", chatGPTSettingsModel.Model));
            cmd.Parameters.Add(new SQLiteParameter("@MaxTokens", chatGPTSettingsModel.MaxTokens));
            cmd.Parameters.Add(new SQLiteParameter("@Temperature", chatGPTSettingsModel.Temperature));
            cmd.Parameters.Add(new SQLiteParameter("@language", chatGPTSettingsModel.language));
            cmd.Parameters.Add(new SQLiteParameter("@sessionId", chatGPTSettingsModel.sessionId));
            cmd.Parameters.Add(new SQLiteParameter("@historyLenghth", chatGPTSettingsModel.historyLenghth));
            // The boolean is stored as integer 1 or 0. get_chatGTP_SettingsBy_SessionId reads it
            // back by comparing the text to "1", so any other stored value reads as false.
            cmd.Parameters.Add(new SQLiteParameter("@enableWithMessages", chatGPTSettingsModel.enableWithMessages == true ? 1 : 0));
            try
            {
                conn.Open();
                int i = cmd.ExecuteNonQuery();
                conn.Close();
                // The prompt list is replaced only when exactly one settings row was updated. If
                // the Id matches no row, i is 0, the stored prompts stay as they were, and the new
                // list is not saved. Replacement deletes every prompt row for the Id, then inserts
                // the list in order, so duplicate entries become duplicate rows. A null prompts
                // list throws inside the try after the settings row was updated and the old
                // prompts deleted.
                if (i == 1)
                {
                    delete_prompts_by_settingId(chatGPTSettingsModel.Id);
                    foreach (string prompt in chatGPTSettingsModel.prompts)
                    {
                        insert_prompts(prompt, chatGPTSettingsModel.Id);
                    }
                }
            }
            catch (Exception e)
            {
                conn?.Dispose();
                // throw; rethrows the original exception with its stack trace; unlike the read
                // methods, this path shows no message box.
                throw;
            }
        }

        /// <summary>
        /// Returns the prompt texts stored for one settings Id. When there are no rows, or on any
        /// error (after a message box), the result is an empty list, never null. The query has no
        /// ORDER BY, so the list follows whatever row order SQLite returns.
        /// </summary>
        private List<string> get_prompts(string settinId)
        {
            List<string> prompts = new List<string>();
            create_gpt_table_ifno_exist();
            create_prompts_table_ifno_exist();
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = @"select * from prompts where settingsId=@settingsId";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@settingsId", settinId));
                adapter = new SQLiteDataAdapter(cmd);
                // A new DataSet: Fill into the old one would add rows to the table left by an
                // earlier query, and clearing that one would empty a table a caller still holds.
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();

                if(dt.Rows.Count > 0)
                {
                    foreach(DataRow row in dt.Rows)
                    {
                        prompts.Add(row["prompt"].ToString());
                    }
                }

            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
            }
            return prompts;
        }
        /// <summary>
        /// Loads a session's settings row and its prompts into a model. It returns null when the
        /// session has no settings row and also null after a message box if anything fails, so the
        /// result alone cannot tell the two apart. When several rows share the sessionId, only the
        /// first row returned is used.
        /// </summary>
        public ChatGPTSettingsModel get_chatGTP_SettingsBy_SessionId(string sessionId)
        {
            ChatGPTSettingsModel chatGPTSettingsModel = null;
            create_gpt_table_ifno_exist();
            create_prompts_table_ifno_exist();
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = @"select * from chatGPTSettings where sessionId=@sessionId";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessionId));
                adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                if (dt.Rows.Count > 0)
                {
                    chatGPTSettingsModel = new ChatGPTSettingsModel();
                    chatGPTSettingsModel.Id = dt.Rows[0]["Id"].ToString();
                    chatGPTSettingsModel.APIKey = dt.Rows[0]["APIKey"].ToString();
                    chatGPTSettingsModel.Model = dt.Rows[0]["Model"].ToString();
                    chatGPTSettingsModel.MaxTokens = dt.Rows[0]["MaxTokens"].ToString();
                    chatGPTSettingsModel.Temperature = dt.Rows[0]["Temperature"].ToString();
                    chatGPTSettingsModel.language = dt.Rows[0]["language"].ToString();
                    chatGPTSettingsModel.sessionId = dt.Rows[0]["sessionId"].ToString();
                    chatGPTSettingsModel.enableWithMessages = dt.Rows[0]["enableWithMessages"].ToString() == "1"?true:false;
                    // historyLenghth lives in a text column and is parsed back to int here; a
                    // stored "5" gives 5. An empty or non-numeric value makes Convert.ToInt32
                    // throw, which lands in the catch and turns the whole result into null.
                    chatGPTSettingsModel.historyLenghth = Convert.ToInt32(dt.Rows[0]["historyLenghth"].ToString());
                    // Must stay after the reads above: get_prompts replaces ds and
                    // reassigns dt. Reading dt.Rows[0] after this call would see the prompts
                    // result instead of the settings row.
                    chatGPTSettingsModel.prompts = get_prompts(chatGPTSettingsModel.Id);
                }
                return chatGPTSettingsModel;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }
        /// <summary>
        /// Chooses between insert and update only from the model's Id. A null or empty Id means
        /// new. Any other Id goes to update_chatGPT_settings, even if no row has that Id, in which
        /// case nothing is written.
        /// </summary>
        public void insert_chatGPT_settings(ChatGPTSettingsModel chatGPTSettingsModel)
        {
            create_gpt_table_ifno_exist();
            create_prompts_table_ifno_exist();
            if (chatGPTSettingsModel.Id == null || chatGPTSettingsModel.Id == "")
            {
                // The new GUID is written back into the caller's model, so afterwards the model
                // carries the Id of the inserted row, and saving the same object again takes the
                // update path.
                chatGPTSettingsModel.Id = Guid.NewGuid().ToString();
                conn = new SQLiteConnection(connectString);
                cmd = new SQLiteCommand();
                cmd.CommandText = @"INSERT INTO chatGPTSettings (Id,APIKey,Model,MaxTokens,Temperature,language,sessionId,enableWithMessages,historyLenghth) VALUES(@Id,@APIKey,@Model,@MaxTokens,@Temperature,@language,@sessionId,@enableWithMessages,@historyLenghth)";
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@Id", chatGPTSettingsModel.Id));
                cmd.Parameters.Add(new SQLiteParameter("@APIKey", chatGPTSettingsModel.APIKey));

                cmd.Parameters.Add(new SQLiteParameter("@APIKey", chatGPTSettingsModel.APIKey));
                cmd.Parameters.Add(new SQLiteParameter("@Model", chatGPTSettingsModel.Model));
                cmd.Parameters.Add(new SQLiteParameter("@MaxTokens", chatGPTSettingsModel.MaxTokens));
                cmd.Parameters.Add(new SQLiteParameter("@Temperature", chatGPTSettingsModel.Temperature));
                cmd.Parameters.Add(new SQLiteParameter("@language", chatGPTSettingsModel.language));
                cmd.Parameters.Add(new SQLiteParameter("@sessionId", chatGPTSettingsModel.sessionId));
                cmd.Parameters.Add(new SQLiteParameter("@historyLenghth", chatGPTSettingsModel.historyLenghth.ToString()));
                cmd.Parameters.Add(new SQLiteParameter("@enableWithMessages", chatGPTSettingsModel.enableWithMessages == true? 1:0));
                try
                {
                    conn.Open();
                    int i = cmd.ExecuteNonQuery();
                    conn.Close();
                    conn.Dispose();
                    // Prompts are inserted only if the settings row went in, each as its own row
                    // keyed by the new Id.
                    if (i == 1)
                    {
                        foreach(string prompt in chatGPTSettingsModel.prompts)
                        {
                            insert_prompts(prompt, chatGPTSettingsModel.Id);
                        }
                    }
                }
                catch (Exception e)
                {
                    conn?.Dispose();
                    throw;
                }
            }
            else
            {

                update_chatGPT_settings(chatGPTSettingsModel);
            }
            
        }

        /// <summary>
        /// Removes every prompt row for one settings Id; matching zero rows is not an error. The
        /// update path calls it before the new list is written.
        /// </summary>
        private void delete_prompts_by_settingId(string settingId)
        {
            create_prompts_table_ifno_exist();
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"delete from prompts where  settingsId=@settingsId";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@settingsId", settingId));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Appends one prompt row. Id autoincrements, so repeated calls with the same text create
        /// separate rows.
        /// </summary>
        private void insert_prompts(string prompt, string settingId)
        {
            create_prompts_table_ifno_exist();
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"INSERT INTO prompts (settingsId,prompt) VALUES(@settingsId,@prompt)";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@settingsId", settingId));
            cmd.Parameters.Add(new SQLiteParameter("@prompt", prompt));

            conn.Open();
            int i=cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        
        /// <summary>
        /// Creates the conversation history table if it is absent. The AUTOINCREMENT Id only grows,
        /// so it orders entries by insertion, and gpt_getPrevious_responces relies on that.
        /// </summary>
        private void create_chatGPT_History_Table_if_no_exists()
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"CREATE TABLE IF NOT EXISTS GPT_chat_history 
                (
	                Id INTEGER PRIMARY KEY AUTOINCREMENT, 
	                number text,
	                userInput TEXT,
                    response TEXT
	
                )";
            cmd.Connection = conn;
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Returns stored exchanges for one number as model objects. A HistoryCount of 0 or less
        /// returns every row for the number; a positive count returns only the most recent rows,
        /// oldest first. The result is an empty list when the number has no history and null after
        /// a message box on error.
        /// </summary>
        public List<ChatGPTChatHistoryModel> gpt_getPrevious_responces(string number,int HistoryCount = 0)
        {
            create_chatGPT_History_Table_if_no_exists();
            List<ChatGPTChatHistoryModel> responses = new List<ChatGPTChatHistoryModel>();
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                // Without a count there is no ORDER BY, so the row order is left to SQLite.
                string commandString = @"SELECT * FROM GPT_chat_history where number=@number ";
                // Worked case: rows with Id 1 to 10 for this number and HistoryCount 3. The inner
                // query sorts by Id descending and keeps 10, 9, 8; the outer query re-sorts them
                // ascending to 8, 9, 10. The count is an int turned into text, so only a positive
                // number is spliced into the SQL.
                if (HistoryCount > 0)
                {
                    commandString = @"select * from (select * from GPT_chat_history where number=@number order by Id DESC LIMIT " + HistoryCount.ToString() + ") order by Id;";
                }
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@number", number));
                    adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                foreach (DataRow dr in dt.Rows)
                {
                    ChatGPTChatHistoryModel chatGPTChatHistoryModel = new ChatGPTChatHistoryModel();
                    chatGPTChatHistoryModel.number = dr["number"].ToString();
                    chatGPTChatHistoryModel.userInput = dr["userInput"].ToString();
                    chatGPTChatHistoryModel.response = dr["response"].ToString();
                    responses.Add(chatGPTChatHistoryModel);
                }
                return responses;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }
        /// <summary>
        /// Appends one exchange of number, user input and response. Entries are never updated or
        /// trimmed in this class, so the table grows with every call, and the history limit applies
        /// only when reading.
        /// </summary>
        public void Insert_chatGPT_History(ChatGPTChatHistoryModel chatGPTChatHistoryModel)
        {
            create_chatGPT_History_Table_if_no_exists();
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"INSERT INTO GPT_chat_history (number,userInput,response) VALUES(@number,@userInput,@response)";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@number", chatGPTChatHistoryModel.number));
            cmd.Parameters.Add(new SQLiteParameter("@userInput", chatGPTChatHistoryModel.userInput));
            cmd.Parameters.Add(new SQLiteParameter("@response", chatGPTChatHistoryModel.response));

            conn.Open();
            int i=cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Creates the prompts table if it is absent. settingsId holds the settings Id as text and
        /// no foreign key is declared, so the link between settings and prompts is kept only by the
        /// code writing the same Id to both.
        /// </summary>
        private void create_prompts_table_ifno_exist()
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"CREATE TABLE IF NOT EXISTS prompts 
                (
	                Id INTEGER PRIMARY KEY AUTOINCREMENT, 
	                settingsId text,
	                prompt TEXT
	
                )";
            cmd.Connection = conn;
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Creates the settings table if it is absent. Id has no primary key or unique constraint,
        /// so uniqueness rests on insert_chatGPT_settings generating a new GUID. The
        /// numeric-looking settings are stored as text, and only historyLenghth is converted back
        /// to a number in this class.
        /// </summary>
        private void create_gpt_table_ifno_exist()
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"CREATE TABLE IF NOT EXISTS chatGPTSettings 
                    (
	                    Id text, 
	                    APIKey text,
	                    Model text,
	                    MaxTokens text,
	                    Temperature text,
	                    language text,
	                    sessionId text,
	                    enableWithMessages INTEGER,
                        historyLenghth text
	
                    )";
            cmd.Connection = conn;
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Splices the name and type into the ALTER statement, because SQLite does not accept
        /// parameters for identifiers. The only callers pass fixed column names and types.
        /// </summary>
        private void create_Column(string columnName,string type = "TEXT")
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "alter table Sessions add " + columnName + " "+ type + " ";
            cmd.Connection = conn;
            conn.Open();
            int response = Convert.ToInt32(cmd.ExecuteScalar());
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Before reading, brings Sessions up to date by adding any missing isLoaded and proxy
        /// columns, so the returned table always has those columns. The schema checks run outside
        /// the try, so their errors go straight to the caller instead of to the message box.
        /// </summary>
        public DataTable ReadData()
        {
            checkfor_isLoadedColumn();
            checkandcreateProxyColumns();
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = "SELECT * FROM Sessions";
                adapter = new SQLiteDataAdapter(commandString, conn);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                return dt;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }
        /// <summary>
        /// Looks up sessions by display name, not by ID. An empty table means no session has that
        /// name, while null means the query failed and a message box was shown.
        /// </summary>
        public DataTable ReadDataExists(string sessionName)
        {
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = "SELECT * FROM Sessions where sessionName=@sessionName";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@sessionName", sessionName));
                adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                return dt;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }

        //warnings
        public int getWarningCount(string groupId,string messagefrom)
        {
            // Counts the warning rows recorded for one sender in one group. Each InsertWarning
            // call for the same pair raises the count by one, so after three warnings it returns
            // 3. Errors are not caught here and reach the caller.
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "select count(*) from warnings where groupId=@groupId and messagefrom=@messagefrom";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@messagefrom", messagefrom));
            cmd.Parameters.Add(new SQLiteParameter("@groupId", groupId));
            conn.Open();
            int response = Convert.ToInt32(cmd.ExecuteScalar());
            conn.Close();
            conn.Dispose();
            return response;
        }

        /// <summary>
        /// Sets isLoaded for the session whose sesionID matches and returns the number of rows
        /// changed: 1 when found, 0 when the ID is unknown. loadType is bound as text into an
        /// int-declared column, which SQLite stores as an integer when the text is a whole number.
        /// The column exists only after ReadData has run its checks on this database.
        /// </summary>
        public int loadUnloadAccount(string SessionId, string loadType)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "update Sessions set isLoaded =@loadType where sesionID=@sesionID";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@loadType", loadType));
            cmd.Parameters.Add(new SQLiteParameter("@sesionID", SessionId));
            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            return i;
        }

        /// <summary>
        /// Writes the group bot flag for one session and returns the rows changed, 0 if no session
        /// matched. No method in this class creates the isGroupBotRunning column, so Sessions must
        /// already have it.
        /// </summary>
        public int setGBotRunning(string SessionId, int IsBotRunning)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "update Sessions set isGroupBotRunning =@IsBotRunning where sesionID=@sesionID";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@IsBotRunning", IsBotRunning));
            cmd.Parameters.Add(new SQLiteParameter("@sesionID", SessionId));
            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            return i;
        }

        /// <summary>
        /// Writes all five proxy fields in one statement, replacing any earlier values;
        /// Proxy_Enabled is an int flag. It returns the rows changed, so 0 signals an unknown
        /// session ID. The columns come from the schema checks that ReadData runs.
        /// </summary>
        public int setProxyDetails(string SessionId, string Proxy_Server, string Proxy_Port, string Proxy_UserName, string Proxy_Password, int Proxy_Enabled)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "update Sessions set Proxy_Server =@Proxy_Server,Proxy_Port=@Proxy_Port,Proxy_UserName=@Proxy_UserName,Proxy_Password=@Proxy_Password,Proxy_Enabled=@Proxy_Enabled where sesionID=@sesionID";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@Proxy_Server", Proxy_Server));
            cmd.Parameters.Add(new SQLiteParameter("@Proxy_Port", Proxy_Port));
            cmd.Parameters.Add(new SQLiteParameter("@Proxy_UserName", Proxy_UserName));
            cmd.Parameters.Add(new SQLiteParameter("@Proxy_Password", Proxy_Password));
            cmd.Parameters.Add(new SQLiteParameter("@Proxy_Enabled", Proxy_Enabled));
            cmd.Parameters.Add(new SQLiteParameter("@sesionID", SessionId));
            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            return i;
        }

        /// <summary>
        /// Same as setGBotRunning but for the IsBotRunning column, which no method in this class
        /// creates either.
        /// </summary>
        public int setBotRunning(string SessionId, int IsBotRunning)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "update Sessions set IsBotRunning =@IsBotRunning where sesionID=@sesionID";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@IsBotRunning", IsBotRunning));
            cmd.Parameters.Add(new SQLiteParameter("@sesionID", SessionId));
            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            return i;
        }

        /// <summary>
        /// Deletes a reminder by its GUID Id and returns the number of rows removed, 0 when nothing
        /// matched. The delete methods below follow the same pattern for schedules, templates,
        /// quick replies and sessions.
        /// </summary>
        public int DeleteReminder(string ReminderId)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "Delete from reminders where  Id=@ReminderId";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@ReminderId", ReminderId));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            return i;
        }
        public int DeleteSchedule(string ScheduleId)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "Delete from schedules where  Id=@ScheduleId";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@ScheduleId", ScheduleId));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            return i;
        }
        public int DeleteTemplate(string templateId)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "Delete from templates where  Id=@templateId";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@templateId", templateId));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            return i;
        }
        public int DeleteReply(string templateId)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "Delete from QuickReplies where  Id=@templateId";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@templateId", templateId));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            return i;
        }
        /// <summary>
        /// Removes only the Sessions row. Templates, schedules, reminders, quick replies, settings
        /// and history stored under that session ID stay in their tables.
        /// </summary>
        public int DeleteSession(string SessionId)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "Delete from Sessions where  sesionID=@sesionID";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@sesionID", SessionId));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            return i;
        }



        /// <summary>
        /// Returns the template rows with this Id as a table, normally zero or one row because Ids
        /// are generated GUIDs; the result is null after a message box on error.
        /// </summary>
        public DataTable getTemplateById(string templateId)
        {
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = "SELECT * FROM templates where Id=@Id";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@Id", templateId));
                adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                return dt;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }
        /// <summary>
        /// Fetches quick replies by Id with the same query as getReplyById, so the two return the
        /// same rows.
        /// </summary>
        public DataTable getQuickRepliesById(string templateId)
        {
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = "SELECT * FROM QuickReplies where Id=@Id";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@Id", templateId));
                adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                return dt;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns the Sessions row for one sesionID, including the isLoaded and proxy columns once
        /// ReadData has added them.
        /// </summary>
        public DataTable getSessionById(string sessionId)
        {
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = "SELECT * FROM Sessions where sesionID=@sesionID";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@sesionID", sessionId));
                adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                return dt;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns every schedule row for a session whatever its status; no status or time filter
        /// is applied.
        /// </summary>
        public DataTable getSchedulesBySessionId(string sessionId)
        {
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = "select * from schedules where sessionId=@sessionId";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessionId));
                adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                return dt;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns every reminder row for a session, with no status or time filter.
        /// </summary>
        public DataTable getReminderBySessionId(string sessionId)
        {
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = "select * from reminders where SessionId=@SessionId";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@SessionId", sessionId));
                adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                return dt;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }
        public DataTable getReplyById(string Id)
        {
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = "select * from QuickReplies where Id=@Id";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@Id", Id));
                adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                return dt;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns the session's own templates plus every template flagged for all accounts, so a
        /// shared template appears under every session. A row that matches both conditions still
        /// appears once.
        /// </summary>
        public DataTable getAllTemplates(string sessionId)
        {
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = "select * from templates where sessionId=@sessionId or forAllAccounts=true";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessionId));
                adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                return dt;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }
        /// <summary>
        /// Same rule for quick replies, using saveForAllAcc=1 as the shared flag that
        /// InsertQuickReply writes.
        /// </summary>
        public DataTable getAllQuickReplies(string sessionId)
        {
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = "select * from QuickReplies where sessionId=@sessionId or saveForAllAcc=1";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessionId));
                adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                return dt;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }



        /// <summary>
        /// Overwrites only the status text of one reminder. An unknown Id changes nothing and
        /// raises no error.
        /// </summary>
        public void updateReminderStatus(string reminderId, string status)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "update reminders set status=@status where Id=@reminderId";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@reminderId", reminderId));
            cmd.Parameters.Add(new SQLiteParameter("@status", status));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Sets only the status of one schedule; the overload below also replaces the campaign
        /// JSON.
        /// </summary>
        public void updatescheduleStatus(string scheduleID, string status)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "update schedules set status=@status where id=@scheduleID";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@scheduleID", scheduleID));
            cmd.Parameters.Add(new SQLiteParameter("@status", status));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Writes status and campaign JSON in one UPDATE, so the row never holds a new status with
        /// old JSON or the reverse.
        /// </summary>
        public void updatescheduleStatus(string scheduleID,string status,string updateJsinString)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "update schedules set status=@status,camp_json_string=@camp_json_string where id=@scheduleID";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@scheduleID", scheduleID));
            cmd.Parameters.Add(new SQLiteParameter("@status", status));
            cmd.Parameters.Add(new SQLiteParameter("@camp_json_string", updateJsinString));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Replaces the title and JSON of one quick reply; sessionId and saveForAllAcc keep their
        /// stored values.
        /// </summary>
        public void updateReply(string replyId, string title,string json_string)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "update QuickReplies set title=@title,json_string=@json_string where Id=@replyId";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@title", title));
            cmd.Parameters.Add(new SQLiteParameter("@json_string", json_string));
            cmd.Parameters.Add(new SQLiteParameter("@replyId", replyId));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Rewrites a schedule's session, name, time and campaign JSON, and sets status back to
        /// Strings.Pending, so an edited schedule counts as not yet run whatever its earlier status
        /// was.
        /// </summary>
        public void UpdateSchedule(string scheduleId,string sessioId, string name, DateTime scheduleDatetime, string camp_json_string)
        {
            // The time is stored as separate integer parts. Seconds, milliseconds and the DateTime
            // kind are dropped, so 14:30:59 is stored as hour 14, minute 30.
            int day = scheduleDatetime.Day;
            int month = scheduleDatetime.Month;
            int year = scheduleDatetime.Year;
            int hour = scheduleDatetime.Hour;
            int minute = scheduleDatetime.Minute;
            
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "update schedules set  sessionId=@sessionId,name=@name,day=@day,month=@month,year=@year,hours=@hours,minutes=@minutes,camp_json_string=@camp_json_string,status=@status where  Id=@Id ";


            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@Id", scheduleId));
            cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessioId));
            cmd.Parameters.Add(new SQLiteParameter("@name", name));
            cmd.Parameters.Add(new SQLiteParameter("@day", day));
            cmd.Parameters.Add(new SQLiteParameter("@month", month));
            cmd.Parameters.Add(new SQLiteParameter("@year", year));
            cmd.Parameters.Add(new SQLiteParameter("@hours", hour));
            cmd.Parameters.Add(new SQLiteParameter("@minutes", minute));
            cmd.Parameters.Add(new SQLiteParameter("@camp_json_string", camp_json_string));
            cmd.Parameters.Add(new SQLiteParameter("@status", Strings.Pending));


            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }

        /// <summary>
        /// Rewrites every field of the reminder identified by reminderModel.Id, including the
        /// status taken from the model; unlike UpdateSchedule, it does not reset the status to
        /// pending.
        /// </summary>
        public void UpdateReminder(ReminderModel reminderModel)
        {
            

            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "update reminders set name=@name,SessionId=@SessionId,ReminderforID=@ReminderforID,ReminderforText=@ReminderforText,day=@day,month=@month,year=@year," +
                "hour=@hour,minute=@minute,status=@status" +
                "  where Id=@Id ";


            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@Id", reminderModel.Id));
            cmd.Parameters.Add(new SQLiteParameter("@name", reminderModel.name));
            cmd.Parameters.Add(new SQLiteParameter("@SessionId", reminderModel.SessionId));
            cmd.Parameters.Add(new SQLiteParameter("@ReminderforID", reminderModel.ReminderforID));
            cmd.Parameters.Add(new SQLiteParameter("@ReminderforText", reminderModel.ReminderforText));
            cmd.Parameters.Add(new SQLiteParameter("@day", reminderModel.day));
            cmd.Parameters.Add(new SQLiteParameter("@month", reminderModel.month));
            cmd.Parameters.Add(new SQLiteParameter("@year", reminderModel.year));
            cmd.Parameters.Add(new SQLiteParameter("@hour", reminderModel.hour));
            cmd.Parameters.Add(new SQLiteParameter("@minute", reminderModel.minute));
            cmd.Parameters.Add(new SQLiteParameter("@status", reminderModel.status));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Inserts a new reminder under a fresh GUID. reminderModel.Id and reminderModel.status are
        /// ignored, the status always starts as Strings.Pending, and the new Id is neither returned
        /// nor written back to the model.
        /// </summary>
        public void InsertReminder(ReminderModel reminderModel)
        {
            string guid = Guid.NewGuid().ToString();
            

            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"INSERT INTO reminders (Id,name,SessionId,ReminderforID,ReminderforText,day,month,year,hour,minute,status) VALUES(@Id,@name,@SessionId,@ReminderforID,@ReminderforText,@day,@month,@year,@hour,@minute,@status)";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@Id", guid));
            cmd.Parameters.Add(new SQLiteParameter("@name", reminderModel.name));
            cmd.Parameters.Add(new SQLiteParameter("@SessionId", reminderModel.SessionId));
            cmd.Parameters.Add(new SQLiteParameter("@ReminderforID", reminderModel.ReminderforID));
            cmd.Parameters.Add(new SQLiteParameter("@ReminderforText", reminderModel.ReminderforText));
            cmd.Parameters.Add(new SQLiteParameter("@day", reminderModel.day));
            cmd.Parameters.Add(new SQLiteParameter("@month", reminderModel.month));
            cmd.Parameters.Add(new SQLiteParameter("@year", reminderModel.year));
            cmd.Parameters.Add(new SQLiteParameter("@hour", reminderModel.hour));
            cmd.Parameters.Add(new SQLiteParameter("@minute", reminderModel.minute));
            cmd.Parameters.Add(new SQLiteParameter("@status", Strings.Pending));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }

        /// <summary>
        /// Inserts a schedule under a new GUID with status Strings.Pending and splits the DateTime
        /// into parts the same way UpdateSchedule does. The generated Id is not returned.
        /// </summary>
        public void InsertSchedule(string sessioId,string name, DateTime scheduleDatetime,string camp_json_string)
        {
            int day = scheduleDatetime.Day;
            int month = scheduleDatetime.Month;
            int year = scheduleDatetime.Year;
            int hour = scheduleDatetime.Hour;
            int minute = scheduleDatetime.Minute;
            string guid = Guid.NewGuid().ToString();

            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"INSERT INTO schedules (Id,sessionId,name,day,month,year,hours,minutes,camp_json_string,status) " +
                "VALUES(@Id,@sessionId,@name,@day,@month,@year,@hours,@minutes,@camp_json_string,@status)";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@Id", guid));
            cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessioId));
            cmd.Parameters.Add(new SQLiteParameter("@name", name));
            cmd.Parameters.Add(new SQLiteParameter("@day", day));
            cmd.Parameters.Add(new SQLiteParameter("@month", month));
            cmd.Parameters.Add(new SQLiteParameter("@year", year));
            cmd.Parameters.Add(new SQLiteParameter("@hours", hour));
            cmd.Parameters.Add(new SQLiteParameter("@minutes", minute));
            cmd.Parameters.Add(new SQLiteParameter("@camp_json_string", camp_json_string));
            cmd.Parameters.Add(new SQLiteParameter("@status",Strings.Pending));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Inserts a quick reply under a new GUID and stores the name argument in the title column.
        /// A saveForAllAcc of 1 makes the reply show up for every session in getAllQuickReplies.
        /// </summary>
        public void InsertQuickReply(string sessioId, string name, int saveForAllAcc, string json_string)
        {

            string guid = Guid.NewGuid().ToString();

            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"INSERT INTO QuickReplies (Id,sessionId,saveForAllAcc,title,json_string) VALUES(@Id," +
                "@sessionId,@saveForAllAcc,@title,@json_string)";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@Id", guid));
            cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessioId));
            cmd.Parameters.Add(new SQLiteParameter("@title", name));
            cmd.Parameters.Add(new SQLiteParameter("@saveForAllAcc", saveForAllAcc));
            cmd.Parameters.Add(new SQLiteParameter("@json_string", json_string));
            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Inserts a template under a new GUID with forAllAccounts as given. The Id is not
        /// returned, so within this class the row is reached again only through getAllTemplates.
        /// </summary>
        public void InsertTemplate(string sessionId, int forAllAccounts, string json_string, string name)
        {

            string guid = Guid.NewGuid().ToString();

            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"INSERT INTO templates (Id,sessionId,forAllAccounts,json_string,name) VALUES(@Id,@sessionId,@forAllAccounts,@json_string,@name)";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@Id", guid));
            cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessionId));
            cmd.Parameters.Add(new SQLiteParameter("@forAllAccounts", forAllAccounts));
            cmd.Parameters.Add(new SQLiteParameter("@json_string", json_string));
            cmd.Parameters.Add(new SQLiteParameter("@name", name));
            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        //warnings
        public void InsertWarning(string messagefrom, string message,string groupId)
        {
            // Records one warning for a sender in a group. The row carries no time, so
            // getWarningCount counts every warning ever stored for that pair.
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"INSERT INTO warnings (messagefrom,message,groupId) VALUES(@messagefrom,@message,@groupId)";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@messagefrom", messagefrom));
            cmd.Parameters.Add(new SQLiteParameter("@message", message));
            cmd.Parameters.Add(new SQLiteParameter("@groupId", groupId));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
        /// <summary>
        /// Creates a session row with a new GUID as sesionID and returns that GUID, the key every
        /// other session method expects. Names are not checked for uniqueness here; ReadDataExists
        /// finds sessions by name. Other columns take their defaults, such as isLoaded 1 once that
        /// column exists.
        /// </summary>
        public string AddSession(string sessionName)
        {
            string guid = Guid.NewGuid().ToString();
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = @"INSERT INTO Sessions (sessionName,sesionID) VALUES(@sessionName,@sesionID)";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@sessionName", sessionName));
            cmd.Parameters.Add(new SQLiteParameter("@sesionID", guid));

            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
            return guid;
        }
        /// <summary>
        /// Upsert for one setting of one session: the existing-row check decides between UPDATE and
        /// INSERT. The table has no unique constraint on name and session, so this check is what
        /// keeps one row per pair.
        /// </summary>
        public void setGeneralSettingBYName(string settingName, string settingValue, string sessionId)
        {
            // This local dt hides the field of the same name. getGeneralSettingBYName also creates
            // the table, so the write that follows always finds it.
            DataTable dt = getGeneralSettingBYName(settingName, sessionId);
            // null: the lookup failed and has shown its error; nothing is written.
            if (dt == null)
                return;
            if (dt.Rows.Count>0)
            {
                UpdateGeneralSettings(settingName, settingValue, sessionId);
            }
            else
            {
                InsertIntoGeneralSettings(settingName, settingValue, sessionId);
            }
        }
        /// <summary>
        /// Changes every row that matches both name and session; it runs only after at least one
        /// such row was found.
        /// </summary>
        void UpdateGeneralSettings(string settingName, string settingValue, string sessionId)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "update GeneralSettings set settingValue=@settingValue where settingName=@settingName and sessionId=@sessionId";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@settingValue", settingValue));
            cmd.Parameters.Add(new SQLiteParameter("@settingName", settingName));
            cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessionId));

            conn.Open();
            int i=cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();

        }
        /// <summary>
        /// Adds the first row for a name and session pair; ID autoincrements.
        /// </summary>
        void InsertIntoGeneralSettings(string settingName, string settingValue, string sessionId)
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            cmd.CommandText = "INSERT INTO GeneralSettings (settingName,settingValue,sessionId) VALUES(@settingName,@settingValue,@sessionId)";
            cmd.Connection = conn;
            cmd.Parameters.Add(new SQLiteParameter("@settingName", settingName));
            cmd.Parameters.Add(new SQLiteParameter("@settingValue", settingValue));
            cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessionId));

            conn.Open();
            int i=cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();

        }
        /// <summary>
        /// Ensures the table exists, then returns the matching settings rows as a table. The table
        /// is empty when the setting was never stored, and the result is null after a message box
        /// on error.
        /// </summary>
        public DataTable getGeneralSettingBYName(string settingName,string sessionId)
        {
            CreateGeneralSettingsTable();
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = "select * from GeneralSettings where settingName=@settingName and sessionId=@sessionId";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@settingName", settingName));
                cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessionId));
                adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                return dt;
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns the value of the first matching setting with surrounding whitespace trimmed, so
        /// a stored " 10 " comes back as "10". It returns null both when no row exists and when the
        /// query fails, the latter after a message box.
        /// </summary>
        public string getGeneralSettingBYNameString(string settingName,string sessionId)
        {
            CreateGeneralSettingsTable();
            try
            {
                conn = new SQLiteConnection(connectString);
                conn.Open();
                cmd = new SQLiteCommand();
                string commandString = "select * from GeneralSettings where settingName=@settingName and sessionId=@sessionId";
                cmd.CommandText = commandString;
                cmd.Connection = conn;
                cmd.Parameters.Add(new SQLiteParameter("@settingName", settingName));
                cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessionId));
                adapter = new SQLiteDataAdapter(cmd);
                ds = new DataSet();
                adapter.Fill(ds);
                dt = ds.Tables[0];
                conn.Close();
                conn.Dispose();
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows[0]["settingValue"].ToString().Trim();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                conn?.Dispose();
                MessageBox.Show(e.Message);
                return null;
            }
        }
        /// <summary>
        /// Every general setting (settingName, settingValue) of one session.
        /// </summary>
        public DataTable getGeneralSettings(string sessionId)
        {
            CreateGeneralSettingsTable();
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand("select settingName,settingValue from GeneralSettings where sessionId=@sessionId", conn);
            cmd.Parameters.Add(new SQLiteParameter("@sessionId", sessionId));
            DataTable settings = new DataTable();
            new SQLiteDataAdapter(cmd).Fill(settings);
            conn.Dispose();
            return settings;
        }
        /// <summary>
        /// Creates the general settings table if it is absent. IF NOT EXISTS makes repeated calls
        /// do nothing, which lets the read methods call it every time.
        /// </summary>
        public void CreateGeneralSettingsTable()
        {
            conn = new SQLiteConnection(connectString);
            cmd = new SQLiteCommand();
            string commandString = "CREATE TABLE if not exists GeneralSettings (ID INTEGER PRIMARY KEY AUTOINCREMENT, settingName TEXT,settingValue TEXT, sessionId TEXT)";
            cmd.CommandText = commandString;
            cmd.Connection = conn;
            conn.Open();
            int i = cmd.ExecuteNonQuery();
            conn.Close();
            conn.Dispose();
        }
    }
}
