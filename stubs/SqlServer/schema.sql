-- Stand-in for the console's SQL Server catalogs (scanprotocols.pdb, ps_Server and one per slot):
-- the tables and columns that DBChecker's queries read. Text compares without case, as under
-- SQL Server's default collation. Make a catalog with: sqlite3 SQLEXPRESS/scanprotocols.pdb < schema.sql
create table ectable (
    examcard_id integer primary key,
    examcard_relative_position nvarchar collate nocase,
    examcard_phy_name nvarchar collate nocase,
    examcard_label nvarchar collate nocase,
    examcard_view_protection int not null default 0
);

create table scan_protocol_folder (
    folder_id integer primary key,
    folder_relative_position nvarchar collate nocase,
    folder_phy_name nvarchar collate nocase,
    folder_label nvarchar collate nocase,
    folder_protection int not null default 0
);

create table scan_protocol_databases (
    scan_db_label nvarchar collate nocase
);
