using System.Collections;
using System.Collections.Generic;
using Assets.LanraRa.ServerCommunication;
using Assets.LanraRa.ServerCommunication.Models;
using strange.extensions.signal.impl;

//
// Сигналы
//

/// <summary>
/// Сигнал - обновлена очередь на отправку на сервер
/// </summary>
public class  SignalUpdatedRequestQueue : Signal<Queue<RequestData>> { }

/// <summary>
/// Сигнал - в очередь добавлен новый элемент запроса
/// </summary>
public class  SignalOnAddRequestToQueue : Signal<RequestData> { }

/// <summary>
/// Сигнал - запрос ушел на сервер
/// </summary>
public class  SignalOnSendRequestToServer : Signal<RequestData> { }

/// <summary>
/// Сигнал - на сервер пришел ответ
/// </summary>
public class  SignalOnReciveAnswerFromServer : Signal<RequestData> { }
