/*
 * Loads every row of the CharType table into memory, keyed by ID. Init must run before any lookup,
 * and running it again rebuilds the table from scratch.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;

public class CS_CharType
{
    public Dictionary<int, DataEntry> m_kDataEntryTable = new Dictionary<int, DataEntry>();
    public CS_CharType()
    {

    }
    public void Init()
    {
        m_kDataEntryTable.Clear();
        string _sCmd = "SELECT * FROM CharType";
        m_kDataEntryTable.Clear();
        SqliteDataReader _reader = DBManager.Instance.Query(_sCmd);
        // Columns are read by position (0 to 5), so the table's column order must match these
        // reads.
        while (_reader.HasRows && _reader.Read())
        {
            DataEntry _tempEntry = new DataEntry();
            _tempEntry._ID = _reader.GetInt32(0);
            _tempEntry._Name = _reader.GetString(1);
            _tempEntry._IconPath = _reader.GetString(2);
            _tempEntry._ResPath = _reader.GetString(3);
            _tempEntry._Type = _reader.GetInt32(4);
            _tempEntry._ClearGfx = _reader.GetString(5);
            // A repeated ID overwrites the earlier entry, so the last row read wins.
            m_kDataEntryTable[_tempEntry._ID] = _tempEntry;
        }
        _reader.Close();
    }
    //-------------------------------------------------
    // 获取对应ID的数据表项
    //-------------------------------------------------
    public DataEntry GetEntryPtr(int iID)
    {
        if (m_kDataEntryTable.ContainsKey(iID))
        {
            return m_kDataEntryTable[iID];
        }
        // Returns null for an unknown ID, so callers check for null or call ContainsID first.
        return null;
    }
    //-------------------------------------------------
    // 是否存在ID
    //-------------------------------------------------
    public bool ContainsID(int iID)
    {
        return m_kDataEntryTable.ContainsKey(iID);
    }
    
    // 数据表描述
    public class DataEntry
    {
        public int _ID;
        public string _Name = string.Empty; 
        public string _IconPath = string.Empty;
        public string _ResPath = string.Empty;
        public int _Type;
        public string _ClearGfx = string.Empty;
    }
}
