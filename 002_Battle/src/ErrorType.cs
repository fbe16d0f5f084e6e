/*
 * Error codes for network, app, user ID and password, channel or server capacity, permission and
 * unknown failures.
 */
using UnityEngine;

/// <summary>
/// 错误类型
/// </summary>
public enum ErrorType
{
	ErrorNetworkInvalid,
	ErrorAppNotExsit,
	ErrorUserNotExsit,
	ErrorInvalidUserID,
	ErrorUserIDInUse,
	ErrorChannelIsFull,
	ErrorServerIsFull,
	ErrorPermissionDenial,
	ErrorChannelIsNotExist,
	ErrorWrongUserPassword,
	ErrorUnkown,
}
