-- What a user sets up in the portal for the OPC connector's service "OPC" of OPCConnector.xml
-- (guid 0b9e5a7c-...): two OPC UA nodes of the OPC server stand-in that alert above their limits,
-- a third node the server doesn't know, the Server object's events, and one DA item (the value
-- of the event parameter ItemName that policies test). Run after register-opc-connector.sql.
INSERT INTO [OpcUaNodes] ([Namespace], [NodeIdType], [NodeId], [GenerateEvents], [AlertCondition], [ResetCondition], [EventParameter], [EventGroup], [SynchOptions], [ModuleServiceGuid], [Options])
VALUES ('2', 1, 'Boiler1.Temperature', 1, '> 80', NULL, 'Temperature', 'Temperature', 0, '0b9e5a7c-3f4d-4c2a-9a51-5e0f0c1d2e98', 0),
       ('2', 1, 'Boiler1.Pressure', 1, '> 6', NULL, 'Pressure', 'Pressure', 0, '0b9e5a7c-3f4d-4c2a-9a51-5e0f0c1d2e98', 0),
       ('2', 1, 'Boiler1.Flow', 1, '> 100', NULL, 'Flow', 'Flow', 0, '0b9e5a7c-3f4d-4c2a-9a51-5e0f0c1d2e98', 0);

INSERT INTO [OpcUaEventSubscriptions] ([ObjectName], [Namespace], [NodeIdType], [NodeId], [EventTypes], [EventFields], [ModuleServiceGuid], [Options])
VALUES ('Server', '0', 0, '2253', '*', '*', '0b9e5a7c-3f4d-4c2a-9a51-5e0f0c1d2e98', 0);

INSERT INTO [EventParameterValues] ([ParameterID], [Value], [Options])
SELECT e.[ID], 'Tank1.Level', 0 FROM [EventParameters] e INNER JOIN [EventProviders] p ON p.[ID] = e.[ProviderID]
WHERE p.[Name] = 'OPCConnector' AND e.[Name] = 'ItemName';
