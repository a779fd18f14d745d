-- Schema of db.db: the tables SqLiteBaseRepository uses but does not create. No rows.
CREATE TABLE Sessions (sessionName TEXT, sesionID TEXT, IsBotRunning INT DEFAULT 0, isGroupBotRunning INT DEFAULT 0, isLoaded int default 1, Proxy_Server TEXT, Proxy_Port TEXT, Proxy_UserName TEXT, Proxy_Password TEXT, Proxy_Enabled int);
CREATE TABLE templates (Id TEXT, sessionId TEXT, forAllAccounts INT, json_string TEXT, name TEXT);
CREATE TABLE QuickReplies (Id TEXT, sessionId TEXT, saveForAllAcc INT, title TEXT, json_string TEXT);
CREATE TABLE schedules (Id TEXT, sessionId TEXT, name TEXT, day INT, month INT, year INT, hours INT, minutes INT, camp_json_string TEXT, status TEXT);
CREATE TABLE reminders (Id TEXT, name TEXT, SessionId TEXT, ReminderforID TEXT, ReminderforText TEXT, day INT, month INT, year INT, hour INT, minute INT, status TEXT);
CREATE TABLE warnings (messagefrom TEXT, message TEXT, groupId TEXT);
