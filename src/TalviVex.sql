-- Schema and starting data of TalviVex.DLL, the shop's database (SQLite, opened through stubs/OleDb.cs).
CREATE TABLE Users (BID INTEGER PRIMARY KEY AUTOINCREMENT, Account TEXT, UserName TEXT, UserPassword TEXT, Role TEXT, State TEXT);
CREATE TABLE State (num INTEGER);
CREATE TABLE Merchandise (BID INTEGER PRIMARY KEY AUTOINCREMENT, BarCode TEXT, MerchandiseName TEXT, InPrice DOUBLE, OutPrice DOUBLE, Stock INTEGER);
CREATE TABLE Purchase (BarCode TEXT, InPrice DOUBLE, Quantity INTEGER, AllSum DOUBLE, InDate DATETIME DEFAULT (datetime('now','localtime')));
CREATE TABLE Sales (SalesCode TEXT, Account TEXT, BarCode TEXT, MerchandiseName TEXT, InNum INTEGER, OutPrice DOUBLE, AllSum DOUBLE, GP DOUBLE, InDate DATETIME DEFAULT (datetime('now','localtime')));
CREATE TABLE VIP (Account TEXT, Role DOUBLE, State TEXT);
INSERT INTO State (num) VALUES (100);
INSERT INTO Users (Account, UserName, UserPassword, Role, State) VALUES ('admin', '管理員', 'admin', '系統管理員', '0');
