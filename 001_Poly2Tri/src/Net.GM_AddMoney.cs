/*
 * Reply shape holding an added amount and a resulting total, which ToJson can turn back into JSON
 * through LitJson.
 */
using UnityEngine;
using LitJson;
using System.Security.Cryptography;

public class JSON_AddMoneyAck
{
public int addMoney;
public int totalMoney;
public JSON_AddMoneyAck (){}
public string ToJson()
{
	string str; str = JsonMapper.ToJson(this); return str;
}

}
