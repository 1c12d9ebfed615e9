/*
 * Adapts MainModuleBase to one service by keeping six strings given to the constructor and
 * returning them through overridden properties. The config and log paths are derived from the base
 * directory rather than stored. The fields are set only in the constructor, so each property gives
 * the same value for the object's lifetime.
 */
using System;

namespace Evtaria.Web.Services.WebService
{
  public class MainModule: MainModuleBase
  {
    private string m_strMMServiceName = "";
    private string m_strConfigFile = "";
    private string m_strMessageQueueName = "";
    private string m_strApplicationKeyProxy = "";
    private string m_strOppositeServiceAddress = "";
    private string m_strLogFolderName = "";

    public MainModule(string strMMServiceName, string strConfigFile, string strMessageQueueName, string strApplicationKeyProxy, string strOppositeServiceAddress, string strLogFolderName)
    {
      m_strMMServiceName = strMMServiceName;
      m_strConfigFile = strConfigFile;
      m_strMessageQueueName = strMessageQueueName;
      m_strApplicationKeyProxy = strApplicationKeyProxy;
      m_strOppositeServiceAddress = strOppositeServiceAddress;
      m_strLogFolderName = strLogFolderName;
    }

    protected override string MMServiceName
    {
      get
      {
        return m_strMMServiceName;
      }
    }

    protected override string ConfigFilePath
    {
      get
      {
        // The base directory and file name are joined with no separator inserted, so "svc.xml"
        // under "C:\app\" gives "C:\app\svc.xml".
        return BaseDirectory + m_strConfigFile;
      }
    }

    protected override string LogFilePath
    {
      get
      {
        // Every ".xml" in the full path becomes ".log", so "C:\app\svc.xml" gives
        // "C:\app\svc.log"; a path without ".xml" comes back equal to the config path.
        return ConfigFilePath.Replace(".xml", ".log");
      }
    }

    protected override string MessageQueueName
    {
      get
      {
        return m_strMessageQueueName;
      }
    }

    protected override bool MessageQueueServerSide
    {
      get
      {
        return false;
      }
    }

    protected override string ApplicationKeyProxy
    {
      get
      {
        return m_strApplicationKeyProxy;
      }
    }

    protected override string OppositeServiceAddress
    {
      get
      {
        return m_strOppositeServiceAddress;
      }
    }

    protected override string LogFolderName
    {
      get
      {
        return m_strLogFolderName;
      }
    }

    protected override MessageMasterProxy GetInitialMessageMasterProxy()
    {
      // Each call creates a fresh proxy rather than reusing one.
      return new MessageMasterProxy();
    }
  }
}
