-- Seed rows: one Server for each value of the Servers enum and the single ApplicationSettings row,
-- filled from the DbUp variables of CurrentBuild.GetVariables().
INSERT INTO Server (Id, Name, SyncUrl) VALUES ($DevServerId$, '$DevServerName$', '$DevSyncUrl$');
INSERT INTO Server (Id, Name, SyncUrl) VALUES ($TestServerId$, '$TestServerName$', '$TestSyncUrl$');
INSERT INTO Server (Id, Name, SyncUrl) VALUES ($UatServerId$, '$UatServerName$', '$UatSyncUrl$');
INSERT INTO Server (Id, Name, SyncUrl) VALUES ($LiveServerId$, '$LiveServerName$', '$LiveSyncUrl$');
INSERT INTO Server (Id, Name, SyncUrl) VALUES ($LocalDebugServerId$, '$LocalDebugServerName$', '$LocalDebugSyncUrl$');

INSERT INTO ApplicationSettings (Id, GcmSenderId, ServerId) VALUES (1, '$GcmSenderId$', $DefaultServerId$);
