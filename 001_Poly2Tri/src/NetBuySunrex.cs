/*
 * Sends a request to buy sunrex as JSON inside a post stream and processes the answer. The answer
 * starts with an error JSON string; when error is 0, a second string gives the new sunrex, gem
 * count and traded item. These are stored on the player before the saved callback is called with
 * true. Server errors and network failures call it with false and put the reason in the tip.
 */
using UnityEngine;

public class NetBuySunrex
{
	//
	// 购买精元
	//
		
	public delegate void NetBuySunrexCallBack( bool ok );
	
	/// <summary>
	/// A single static slot, so a new purchase started before the previous answer arrives replaces
	/// its callback.
	/// </summary>
	private static NetBuySunrexCallBack ms_callBack = null;
		
	public static void BuySunrex( int typeid, int maxNumber, int addSunrex, int needGem, NetBuySunrexCallBack callback )
	{	
		ms_callBack = callback;
		
		JSON_BuySunrexReq jsonReq = new JSON_BuySunrexReq();
		jsonReq.sessionid = DataMgr.SessionID;
		jsonReq.addSunrex = addSunrex;
		jsonReq.needGem = needGem;
		jsonReq.typeid = typeid;
		jsonReq.maxNumber = maxNumber;
				
		PostStream stream = new PostStream();
		stream.BeginWrite( true );
		stream.Write( "json", jsonReq.ToJson() );
		stream.EndWrite();

		HttpReqMgr.PostRequest( stream, HttpReqMgr.GetSvrUrl( SvrURL.BuySunrex ), BuySunrexRet );
	}
	
	public static void BuySunrexRet( bool ok, WWW www, byte[] resultBytes, string httpError )
	{
		string tip = string.Empty;
		if(ok==true)
	    {
			string result = string.Empty;
			string result2 = string.Empty;

			PostStream stream = new PostStream();
			stream.BeginRead( true, resultBytes );
			
			stream.ReadString( ref result );
			// The payload string is read only after the error object reports 0.
			JSON_XErrorAck jsonError = LitJson.JsonMapper.ToObject<JSON_XErrorAck>(result);
			if ( jsonError.error == 0 )
			{
				Debug.Log( "购买精元成功" );
				
				stream.ReadString( ref result2 );
				JSON_BuySunrexAck jsonack = LitJson.JsonMapper.ToObject<JSON_BuySunrexAck>(result2);

				// The local sunrex and gem counts are replaced by the server's totals rather than
				// changed by a difference.
				DataMgr.PlayerSelf.Prop.Set<int>( PlayerPropType.sunrex, jsonack.sunrex );
                DataMgr.PlayerSelf.Prop.Set<int>(PlayerPropType.gem, jsonack.gem);
                DataMgr.PlayerSelf.AddItemTrade(jsonack.typeid, jsonack.number);

				if ( ms_callBack != null )
				{
					ms_callBack( true );
				}
			}
			else
			{
				tip = "购买精元失败： " + jsonError.msg;

				if ( ms_callBack != null )
				{
					ms_callBack( false );
				}
			}
			stream.EndRead();
		}
		else
		{
			tip = "购买精元失败, 网络错误： " + httpError;

			if ( ms_callBack != null )
			{
				ms_callBack( false );
			}
		}
		
		XUtil.ShowErrorTip(tip);		
	}
}

public class JSON_BuySunrexReq
{
	public string sessionid;
	public int addSunrex;
	public int needGem;
	public int typeid;
	public int maxNumber;

	public string ToJson()
	{
		string strJson = LitJson.JsonMapper.ToJson(this);
		return strJson;
	}
}

public class JSON_BuySunrexAck
{
	public int sunrex;

	public int gem;

	public int typeid;

	public int number;

	public string ToJson()
	{
		string strJson = LitJson.JsonMapper.ToJson(this);
		return strJson;
	}
}
