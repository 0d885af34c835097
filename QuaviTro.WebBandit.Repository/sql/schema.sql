-- Schema of the repository in PostgreSQL's dialect: the tables, one function for each stored procedure
-- the repository calls, and dbo.fnGetLastWeekDownloads with the isnull its given query needs.
-- Each load drops the tables and replaces the functions, so it can be loaded again and again.
-- Parameters are quoted, to keep the case in which the repository binds them by name (so "Key" is a
-- parameter, Key a column); result columns carry the entities' property names, which Dapper matches
-- whatever their case.

SET client_min_messages = warning;
DROP SCHEMA IF EXISTS dbo CASCADE;
DROP TABLE IF EXISTS ApiKey, ActivationKey, Transaction, PingEntry, Enquiry, Version, Downloads, DownloadEntry, ReleaseNotes CASCADE;

CREATE TABLE ApiKey (
    Id serial PRIMARY KEY,
    Key varchar(50) NOT NULL UNIQUE,
    Username varchar(50) NOT NULL,
    Active boolean NOT NULL
);

CREATE TABLE ActivationKey (
    Id serial PRIMARY KEY,
    IssueDate timestamp NOT NULL,
    Name varchar(50) NOT NULL,
    Email varchar(50) NOT NULL,
    Key uuid NOT NULL,
    ApiKeyId int NOT NULL REFERENCES ApiKey,
    Active boolean NOT NULL,
    TransactionId varchar(20) NOT NULL,
    UpgradeFrom timestamp NOT NULL,
    UpgradeTo timestamp NOT NULL,
    ReferenceNumber varchar(20)
);

CREATE TABLE Transaction (
    Id serial PRIMARY KEY,
    Gross numeric, CurrencyCode varchar(3), Business varchar(75) NOT NULL, PaymentStatus varchar(30),
    TransactionId varchar(20) NOT NULL, ParentTransactionId varchar(20), ProtectionEligibility varchar(50),
    AddressStatus varchar(30), AddressConfirmed varchar(50), PayerId varchar(50), Tax numeric,
    PaymentDate varchar(50), Charset varchar(50), FirstName varchar(50), LastName varchar(50),
    AddressName varchar(150), AddressStreet varchar(150), AddressCity varchar(150), AddressCounty varchar(150),
    AddressCountry varchar(150), AddressPostcode varchar(25), Fee numeric, NotifyVersion varchar(10),
    ReasonCode varchar(30), PayerStatus varchar(30), Quantity int, PayerEmail varchar(75), PaymentType varchar(30),
    ReceiverEmail varchar(75), PaymentFee numeric, ReceivedId varchar(50), TransactionType varchar(30),
    ItemName varchar(100), ItemNumber varchar(10), ResidenceCountry varchar(10), HandlingAmount numeric,
    TransactionSubject varchar(150), PaymentGross numeric, Shipping numeric, IpnTrackId varchar(50),
    VerifySign varchar(150), Custom text
);

CREATE TABLE PingEntry (
    Id serial PRIMARY KEY,
    IpV4Address varchar(15) NOT NULL,
    LicenseKey uuid
);

CREATE TABLE Enquiry (
    Id serial PRIMARY KEY,
    Name varchar(255) NOT NULL,
    Email varchar(100) NOT NULL,
    Active boolean NOT NULL
);

CREATE TABLE Version (
    Id serial PRIMARY KEY,
    Major int NOT NULL,
    Minor int NOT NULL,
    BuildCounter int NOT NULL,
    Revision int NOT NULL,
    Created timestamp NOT NULL
);

CREATE TABLE Downloads (
    Id serial PRIMARY KEY,
    VersionId int NOT NULL REFERENCES Version,
    X86DownloadUrl varchar(256) NOT NULL,
    X64DownloadUrl varchar(256) NOT NULL,
    X86DownloadTotal int NOT NULL DEFAULT 0,
    X64DownloadTotal int NOT NULL DEFAULT 0
);

CREATE TABLE DownloadEntry (
    Id serial PRIMARY KEY,
    VersionId int NOT NULL REFERENCES Version,
    Is32Bit boolean NOT NULL,
    IpV4Address varchar(15),
    Created timestamp NOT NULL DEFAULT now()
);

CREATE TABLE ReleaseNotes (
    Id serial PRIMARY KEY,
    VersionId int NOT NULL REFERENCES Version,
    TextDocumentUrl varchar(255) NOT NULL
);

CREATE OR REPLACE FUNCTION usp_GetApiKey("Key" text) RETURNS SETOF ApiKey LANGUAGE sql AS $$
    SELECT * FROM ApiKey WHERE Key = "Key"
$$;

CREATE OR REPLACE FUNCTION usp_GetActivationKey("Name" text, "Key" uuid) RETURNS SETOF ActivationKey LANGUAGE sql AS $$
    SELECT * FROM ActivationKey WHERE Name = "Name" AND Key = "Key"
$$;

CREATE OR REPLACE FUNCTION usp_GetActivationKeyById("Id" int) RETURNS SETOF ActivationKey LANGUAGE sql AS $$
    SELECT * FROM ActivationKey WHERE Id = "Id"
$$;

CREATE OR REPLACE FUNCTION usp_IssueActivationKey("ApiKey" text, "Email" text, "IssueDate" timestamp, "Name" text, "Key" uuid,
    "TransactionId" text, "ReferenceNumber" text, "UpgradeFrom" timestamp, "UpgradeTo" timestamp)
RETURNS SETOF ActivationKey LANGUAGE sql AS $$
    INSERT INTO ActivationKey (IssueDate, Name, Email, Key, ApiKeyId, Active, TransactionId, UpgradeFrom, UpgradeTo, ReferenceNumber)
    SELECT "IssueDate", "Name", "Email", "Key", Id, true, "TransactionId", "UpgradeFrom", "UpgradeTo", "ReferenceNumber"
    FROM ApiKey WHERE Key = "ApiKey"
    RETURNING *
$$;

CREATE OR REPLACE FUNCTION usp_DeactivateActivationKey("TransactionId" text) RETURNS void LANGUAGE sql AS $$
    UPDATE ActivationKey SET Active = false WHERE lower(TransactionId) = lower("TransactionId")
$$;

CREATE OR REPLACE FUNCTION usp_GetActivationByTransaction("TransactionId" text) RETURNS SETOF ActivationKey LANGUAGE sql AS $$
    SELECT * FROM ActivationKey WHERE lower(TransactionId) = lower("TransactionId")
$$;

CREATE OR REPLACE FUNCTION usp_CreateTransaction("Amount" numeric, "CurrencyCode" text, "Business" text, "Status" text,
    "TransactionId" text, "ParentTransactionId" text, "ProtectionEligibility" text, "AddressStatus" text,
    "AddressConfirmed" text, "PayerId" text, "Tax" numeric, "PaymentDate" text, "Charset" text, "FirstName" text,
    "LastName" text, "AddressName" text, "AddressStreet" text, "AddressCity" text, "AddressCounty" text,
    "AddressCountry" text, "AddressPostcode" text, "Fee" numeric, "NotifyVersion" text, "ReasonCode" text,
    "PayerStatus" text, "Quantity" int, "PayerEmail" text, "PaymentType" text, "ReceiverEmail" text,
    "PaymentFee" numeric, "ReceivedId" text, "TransactionType" text, "ItemName" text, "ItemNumber" text,
    "ResidenceCountry" text, "HandlingAmount" numeric, "TransactionSubject" text, "PaymentGross" numeric,
    "Shipping" numeric, "IpnTrackId" text, "VerifySign" text, "Custom" text)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO Transaction (Gross, CurrencyCode, Business, PaymentStatus, TransactionId, ParentTransactionId,
        ProtectionEligibility, AddressStatus, AddressConfirmed, PayerId, Tax, PaymentDate, Charset, FirstName, LastName,
        AddressName, AddressStreet, AddressCity, AddressCounty, AddressCountry, AddressPostcode, Fee, NotifyVersion,
        ReasonCode, PayerStatus, Quantity, PayerEmail, PaymentType, ReceiverEmail, PaymentFee, ReceivedId,
        TransactionType, ItemName, ItemNumber, ResidenceCountry, HandlingAmount, TransactionSubject, PaymentGross,
        Shipping, IpnTrackId, VerifySign, Custom)
    VALUES ("Amount", "CurrencyCode", "Business", "Status", "TransactionId", "ParentTransactionId",
        "ProtectionEligibility", "AddressStatus", "AddressConfirmed", "PayerId", "Tax", "PaymentDate", "Charset",
        "FirstName", "LastName", "AddressName", "AddressStreet", "AddressCity", "AddressCounty", "AddressCountry",
        "AddressPostcode", "Fee", "NotifyVersion", "ReasonCode", "PayerStatus", "Quantity", "PayerEmail",
        "PaymentType", "ReceiverEmail", "PaymentFee", "ReceivedId", "TransactionType", "ItemName", "ItemNumber",
        "ResidenceCountry", "HandlingAmount", "TransactionSubject", "PaymentGross", "Shipping", "IpnTrackId",
        "VerifySign", "Custom")
$$;

CREATE OR REPLACE FUNCTION usp_GetTransaction("TransactionId" text) RETURNS SETOF Transaction LANGUAGE sql AS $$
    SELECT * FROM Transaction WHERE lower(TransactionId) = lower("TransactionId")
$$;

CREATE OR REPLACE FUNCTION usp_RegisterEnquiry("Name" text, "Email" text, "Active" boolean) RETURNS SETOF Enquiry LANGUAGE sql AS $$
    INSERT INTO Enquiry (Name, Email, Active) VALUES ("Name", "Email", "Active") RETURNING *
$$;

CREATE OR REPLACE FUNCTION usp_RegisterPing("LicenseKey" uuid, "IPv4Address" text) RETURNS void LANGUAGE sql AS $$
    INSERT INTO PingEntry (IpV4Address, LicenseKey) VALUES ("IPv4Address", "LicenseKey")
$$;

CREATE OR REPLACE FUNCTION usp_GetLatestVersion() RETURNS SETOF Version LANGUAGE sql AS $$
    SELECT * FROM Version ORDER BY Created DESC, Id DESC LIMIT 1
$$;

CREATE OR REPLACE FUNCTION usp_GetVersionsReleased("DateFrom" timestamp, "DateTo" timestamp) RETURNS SETOF Version LANGUAGE sql AS $$
    SELECT * FROM Version WHERE Created BETWEEN "DateFrom" AND "DateTo" ORDER BY Created
$$;

-- The two results that the repository splits on "Id" hold an id for each entity; PostgreSQL wants the
-- two column names distinct, Dapper reads both as Id.
CREATE OR REPLACE FUNCTION usp_GetLatestDownloads()
RETURNS TABLE (id int, X86DownloadUrl varchar, X64DownloadUrl varchar, X86DownloadTotal int, X64DownloadTotal int,
    "Id" int, Major int, Minor int, BuildCounter int, Revision int, Created timestamp) LANGUAGE sql AS $$
    SELECT d.Id, d.X86DownloadUrl, d.X64DownloadUrl, d.X86DownloadTotal, d.X64DownloadTotal, v.*
    FROM Downloads d JOIN Version v ON v.Id = d.VersionId ORDER BY v.Created DESC, d.Id DESC LIMIT 1
$$;

CREATE OR REPLACE FUNCTION usp_GetReleaseNotes("VersionId" int)
RETURNS TABLE (id int, TextDocumentUrl varchar, "Id" int, Major int, Minor int, BuildCounter int, Revision int, Created timestamp)
LANGUAGE sql AS $$
    SELECT r.Id, r.TextDocumentUrl, v.* FROM ReleaseNotes r JOIN Version v ON v.Id = r.VersionId WHERE r.VersionId = "VersionId"
$$;

-- Records the download and counts it in the running total of its version and architecture.
CREATE OR REPLACE FUNCTION usp_RegisterDownload("Is32Bit" boolean, "VersionId" int, "IPv4Address" text) RETURNS SETOF DownloadEntry LANGUAGE sql AS $$
    UPDATE Downloads SET X86DownloadTotal = X86DownloadTotal + "Is32Bit"::int, X64DownloadTotal = X64DownloadTotal + (NOT "Is32Bit")::int
    WHERE VersionId = "VersionId";
    INSERT INTO DownloadEntry (VersionId, Is32Bit, IpV4Address) VALUES ("VersionId", "Is32Bit", "IPv4Address") RETURNING *
$$;

CREATE SCHEMA dbo;

CREATE FUNCTION dbo.fnGetLastWeekDownloads() RETURNS int LANGUAGE sql AS $$
    SELECT count(*)::int FROM DownloadEntry WHERE Created > now() - interval '7 days'
$$;

CREATE OR REPLACE FUNCTION isnull(anyelement, anyelement) RETURNS anyelement LANGUAGE sql AS $$
    SELECT coalesce($1, $2)
$$;
