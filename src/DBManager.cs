/*
 * On first access of the singleton, opens GameData.db from StreamingAssets as a read-only SQLite
 * connection and then has the CharType table initialise itself. Query runs raw SQL on that same
 * open connection and returns the reader to the caller.
 */
using System.IO;
using Mono.Data.Sqlite;
using TelbeBex;
using UnityEngine;

/// <summary>
/// 数据表管理：打开 StreamingAssets 中的 SQLite 数据库并加载各表
/// </summary>
public class DBManager : ASingleton<DBManager>
{
    private SqliteConnection m_kConnection;

    public CS_CharType m_kCS_CharType = new CS_CharType();

    public override void Initialize()
    {
        base.Initialize();
        string path = Path.Combine(Application.streamingAssetsPath, "GameData.db");
        m_kConnection = new SqliteConnection("Data Source=" + path + ";Version=3;Read Only=True");
        m_kConnection.Open();
        m_kCS_CharType.Init();
    }

    public SqliteDataReader Query(string _sql)
    {
        var command = new SqliteCommand(_sql, m_kConnection);
        return command.ExecuteReader();
    }
}

namespace JaldeLio.Table
{
}
