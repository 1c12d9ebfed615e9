-- Registers this machine as a server instance and the event provider web service (071) as a
-- module of its queue, as setup does, so that the service finds both. Run after create.sh:
--   mariadb -ummea -pmmea -h127.0.0.1 dbo < 011_EvtariaDatabase/sql/register-event-provider-api.sql
INSERT INTO [Instances] ([HostName], [Status], [LastAliveTimestamp], [StatusInt])
SELECT @@hostname, 'Running', UTC_TIMESTAMP(3), 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Instances] WHERE [HostName] = @@hostname);

INSERT INTO [Modules] ([QueueName], [ModuleName], [QueueServerSide], [ConfigurationUpdateInterval], [ConfigurationUpdateMode], [Status])
SELECT 'mmwebservice', 'EventProviderAPI', 0, 0, 0, 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Modules] WHERE [QueueName] = 'mmwebservice' AND [ModuleName] = 'EventProviderAPI');
