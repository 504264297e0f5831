-- The device database: one table for each model the repositories in src/Data/Repos read and write.
-- Columns are the models' stored properties; DateTime is TEXT (SQLiteDatabase stores it as text), bool is INTEGER.
CREATE TABLE Server (Id INTEGER PRIMARY KEY, Name TEXT, SyncUrl TEXT);

CREATE TABLE ApplicationSettings (Id INTEGER PRIMARY KEY, GcmSenderId TEXT, ServerId INTEGER, GcmRegistrationId TEXT);

CREATE TABLE User (Id INTEGER PRIMARY KEY, Email TEXT, PasswordHash TEXT, NameFirst TEXT, NameMiddle TEXT, NameSurname TEXT,
    OrganisationId INTEGER, IsLoggedIn INTEGER, LastLoggedIn TEXT, LastSyncGcTime TEXT, DisplayCompletedVisitsPrompt INTEGER,
    RememberPassword INTEGER, Salt TEXT);

CREATE TABLE UserSettings (Id INTEGER PRIMARY KEY, IncludeInactiveCampaignsCallfiles INTEGER);

CREATE TABLE Notification (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId INTEGER, NotificationText TEXT, SentOn TEXT, ReceivedOn TEXT);

CREATE TABLE Campaign (Id INTEGER PRIMARY KEY, FullName TEXT, CampaignStatusId INTEGER, BriefPDF TEXT, CompanyId INTEGER);

CREATE TABLE CampaignUserActions (Id INTEGER PRIMARY KEY AUTOINCREMENT, CampaignId INTEGER, UserId INTEGER, UserViewedPdf INTEGER,
    UserDeclinedCampaign INTEGER);

CREATE TABLE Callfile (Id INTEGER PRIMARY KEY, CampaignId INTEGER, CallfileStatusId INTEGER, SurveyId INTEGER, PeriodName TEXT,
    Parameters INTEGER, UpdatedDateTime TEXT, UpdatedUserId INTEGER, PeriodStartDay TEXT, PeriodEndDay TEXT);

CREATE TABLE CallfileVisit (Id INTEGER PRIMARY KEY, CallfileId INTEGER, OutletId INTEGER, UserId INTEGER, StartDateTime TEXT,
    EndDateTime TEXT, CallfileVisitTypeId INTEGER, IsPioneer INTEGER, IsDeleted INTEGER, UserAcceptedVisit INTEGER, VisitDate TEXT,
    ScheduledVisitDate TEXT, VisitSequence INTEGER, UpdatedDateTime TEXT, UpdatedUserId INTEGER);

CREATE TABLE Outlet (Id INTEGER PRIMARY KEY, FullName TEXT, Telephone TEXT, Telephone2 TEXT, Fax TEXT, Chain TEXT, ChainId INTEGER,
    ChainRefExternal TEXT);

CREATE TABLE OutletAddress (Id INTEGER PRIMARY KEY, UnitFloorNo TEXT, BuildingName TEXT, NumberAndStreet TEXT, Town TEXT, County TEXT,
    Country TEXT, Postcode1 TEXT, Postcode2 TEXT, UpdatedDateTime TEXT);

CREATE TABLE OutletGroup (Id INTEGER PRIMARY KEY, CompanyId INTEGER, ChainId INTEGER, Description TEXT);

CREATE TABLE OutletGroupMap (Id INTEGER PRIMARY KEY AUTOINCREMENT, OutletGroupId INTEGER, OutletId INTEGER);

CREATE TABLE Survey (Id INTEGER PRIMARY KEY, FullName TEXT, IsActive INTEGER, CampaignId INTEGER);

CREATE TABLE SurveyItem (Id INTEGER PRIMARY KEY, PeriodStartDayDate TEXT, PeriodEndDayDate TEXT, VariantText TEXT, SurveyId INTEGER,
    MaxDependencyNumRangeId INTEGER, Position REAL, LinkedRepeaterSurveyItemId INTEGER, SurveyItemOptionSetId INTEGER,
    IsFlowVertical INTEGER, MinValue INTEGER, MaxValue INTEGER, IsMandatory INTEGER, IsActive INTEGER, SubText TEXT,
    IsMinMaxEnabled INTEGER, AttributeSetId INTEGER, SurveyItemGroupId INTEGER, DecimalPlaces INTEGER, IgnoreZero INTEGER,
    SurveyItemTypeId INTEGER, Parameters INTEGER, DefaultSurveyItemOptionId INTEGER, ParentSurveyItemId INTEGER,
    SurveyItemSubjectSetId INTEGER, NumberOfPhotos INTEGER, NumberOfPhotosMandatory INTEGER, SurveyItemDateTimeId INTEGER,
    EnforceMandatoryPhotos INTEGER);

CREATE TABLE SurveyItemDateTime (Id INTEGER PRIMARY KEY, SurveyItemId INTEGER, DateTimeType INTEGER, DateFormat INTEGER,
    DefaultDate TEXT, MinDate TEXT, MaxDate TEXT, Is24Hour INTEGER, DefaultTime TEXT, IsAM INTEGER, DefaultToCurrentDate INTEGER,
    DefaultToCurrentTime INTEGER, DefaultDay INTEGER, DefaultDayOfWeek INTEGER, DefaultMonth INTEGER, DefaultYear INTEGER);

CREATE TABLE SurveyItemGroup (Id INTEGER PRIMARY KEY, Description TEXT);

CREATE TABLE SurveyItemHidden (Id INTEGER PRIMARY KEY, SurveyItemId INTEGER, SurveyItemOptionId INTEGER, HideSurveyItemId INTEGER);

CREATE TABLE SurveyItemRoute (Id INTEGER PRIMARY KEY, SurveyItemId INTEGER, SurveyItemOptionId INTEGER, NextSurveyItemId INTEGER);

CREATE TABLE SurveyItemMap (Id INTEGER PRIMARY KEY AUTOINCREMENT, SurveyItemId INTEGER, SurveyItemSubjectId INTEGER,
    SurveyItemSubjectSetMapId INTEGER, MapId INTEGER, EntityDescription TEXT, SurveyItemMapId INTEGER, IsExcludes INTEGER,
    EntityId INTEGER, IsDeleted INTEGER);

CREATE TABLE SurveyItemOption (Id INTEGER PRIMARY KEY, VariantText TEXT, IsActive INTEGER);

CREATE TABLE SurveyItemOptionSet (Id INTEGER PRIMARY KEY, FullName TEXT, IsActive INTEGER);

CREATE TABLE SurveyItemOptionSetMap (Id INTEGER PRIMARY KEY AUTOINCREMENT, SurveyItemOptionSetId INTEGER, SurveyItemOptionId INTEGER,
    Position INTEGER);

CREATE TABLE SurveyItemSubjectSet (Id INTEGER PRIMARY KEY, FullName TEXT, IsDeleted INTEGER);

CREATE TABLE SurveyItemSubject (Id INTEGER PRIMARY KEY, VariantText TEXT, RefId INTEGER, RefType TEXT, SurveyItemSubjectGroupId INTEGER,
    IsDeleted INTEGER);

CREATE TABLE SurveyItemSubjectMap (Id INTEGER PRIMARY KEY, SurveyItemSubjectSetId INTEGER, SurveyItemSubjectId INTEGER, Position INTEGER,
    PeriodStartDayId INTEGER, PeriodEndDayId INTEGER, PeriodStartDayValue TEXT, PeriodEndDayValue TEXT, EnforceDates INTEGER,
    SurveyItemMediaId INTEGER);

CREATE TABLE SurveyResponse (Id INTEGER PRIMARY KEY AUTOINCREMENT, SurveyId INTEGER, CallfileVisitId INTEGER, CreatedByUserId INTEGER,
    CreatedDateTime TEXT, UpdatedDateTime TEXT, SurveySplitType INTEGER, VisitDate TEXT, ExitStatusId INTEGER, VisitTimeIn TEXT,
    VisitTimeOut TEXT, DeviceType INTEGER, DeviceVersion REAL, LoginAuditId INTEGER, UserHostName TEXT, UserLogonIdentity TEXT,
    IsSyncedUpToWeb INTEGER, IsDeleted INTEGER);

CREATE TABLE SurveyItemResponse (Id INTEGER PRIMARY KEY AUTOINCREMENT, SurveyResponseId INTEGER, SurveyItemId INTEGER,
    SurveyItemSubjectId INTEGER, SurveyItemOptionId INTEGER, SurveyItemOptionSetMapId INTEGER, ResponseValue REAL, ResponseText TEXT,
    AttributeId INTEGER, ResponseGroup INTEGER, ProductControlMapId INTEGER, ProductId INTEGER, IsActive INTEGER, IsDeleted INTEGER,
    SurveyItemTypeId INTEGER, PassedValidation INTEGER);

CREATE TABLE Photo (Id INTEGER PRIMARY KEY AUTOINCREMENT, ImageId TEXT, NameOfFile TEXT, Content BLOB, ContentType TEXT,
    ContentExtension TEXT, RefId INTEGER, CallfileVisitId INTEGER, SurveyItemSubjectId INTEGER, SurveyItemOptionId INTEGER,
    ProductControlMapId INTEGER, LocalPath TEXT, IsSignature INTEGER);
