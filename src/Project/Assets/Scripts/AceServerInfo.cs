using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ANMiniJSON;

/// <summary>
/// Asks the game's server for its info: a message, and whatever a subclass parses from the same answer.
/// </summary>
public class AceServerInfo : MonoBehaviour
{
    public class ServerInfo
    {
        public string Message = string.Empty;
    }

    public delegate void ServerStatusReceived( AceServerInfo.ServerInfo serverInfo );

    public string m_ServerInfoUrl = "http://203.0.113.10/GetServerInfo.php";

    public void GetServerInfo( AceServerInfo.ServerStatusReceived cb, Dictionary<string, string> args )
    {
        StartCoroutine( GetServerInfoCoroutine( cb, args ) );
    }

    private IEnumerator GetServerInfoCoroutine( AceServerInfo.ServerStatusReceived cb, Dictionary<string, string> args )
    {
        WWWForm form = new WWWForm();
        foreach ( KeyValuePair<string, string> arg in args )
        {
            form.AddField( arg.Key, arg.Value );
        }

        WWW www = new WWW( m_ServerInfoUrl, form );
        yield return www;

        Debug.Log( www.text );

        if ( string.IsNullOrEmpty( www.text ) == false )
        {
            IDictionary results = (IDictionary)Json.Deserialize( www.text );
            if ( cb != null )
            {
                cb( ParseServerInfo( results ) );
            }
        }
    }

    protected virtual AceServerInfo.ServerInfo ParseServerInfo( IDictionary results )
    {
        AceServerInfo.ServerInfo serverInfo = new AceServerInfo.ServerInfo();
        serverInfo.Message = results[ "message" ].ToString();

        return serverInfo;
    }
}
