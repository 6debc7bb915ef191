/*
 * Holds the UI text table and returns one string for a text id in the language slot chosen
 * elsewhere. GetUIIDS builds the static UIIDS dictionary on its first call, while it is still
 * null. The table maps ids 1 to 37 to lists of six strings each. On every call it then picks a
 * slot from ArGunImpl.Instance.IDSImpl.GetIDS() and reads that slot from the list for the
 * requested id. The table is shared by all callers and is reused once built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIIDS 的集合类
/// 维护一组较正的UI 文本资源，
/// 为方便日后做多语言文本的增加和修改
/// 请增加IDS集合对象的时候，
/// 在静态成员函数中创建。
/// </summary>
public class IDSSetting
{
    /// <summary>
    /// 文本资源集合根容器
    /// </summary>
    public static Dictionary<int, List<string>> UIIDS;
    /// <summary>
    /// 构造函数
    /// </summary>
    public IDSSetting()
    {

    }

    /// <summary>
    /// 获取IDS 文本方法
    /// </summary>
    public static string GetUIIDS(int id)
    {
        // The table is built lazily, only while UIIDS is still null, so on the first call. Because
        // UIIDS is a public static field, any code that assigns a non-null dictionary to it before
        // that first call skips this block, and lookups then read whatever that dictionary holds.
        if (UIIDS == null)
        {
            // Each key is one more than the number in the trailing comment of its first string, so
            // key 1 is text //0. Every list holds six entries in the slot order Chinese, English,
            // Korean, Russian, Spanish, Japanese, and a slot index must select the same language
            // in every list. Dictionary.Add throws ArgumentException on a repeated key, so a new
            // entry needs a key not used here.
            UIIDS = new Dictionary<int, List<string>>();
            // 文本id 
            UIIDS.Add(1,new List<string>(){
                "没有可用的网络",     //0 
                "No netwrok connection",
                "사용 가능한 네트워크 없다",
				"Нет доступных\u00A0сетей",
				 "No hay red disponible",
				 "ネットワーク切断"
            });
            // Keys 1 to 20 have separate text in each of the six slots, so for these ids every
            // slot returns a different language.
            UIIDS.Add(2, new List<string>(){
                "发现新版本",  //1
                "Discover new version",
                "새로 운 판본을 발견하다",
				"Нашел новую версию",
				 "Descubre la nueva versión",
				 "更新があります"
            });
            UIIDS.Add(3, new List<string>(){
                "有更新的版本内容需要更新，请前往下载",   //2
                "Updated version content needs to be updated, please go to download",
                "업 데이트 된 버전의 내용을 갱신하 려면, 다운로드를 받아 주십시오.",
				"Есть версии обновления содержимого необходимо загрузить обновление, пожалуйста, в",
				"Hay una versión actualizada del contenido que debe",
				"最新コンテンツのダウンロードが必要です"
            });
            UIIDS.Add(4, new List<string>(){
                "立即更新",  //3 
                "Update",
                "즉각 갱신하다",
				"Немедленно обновления",
				"Actualizar ahora",
				"すぐ更新"
            });
            UIIDS.Add(5, new List<string>(){
                "下次再说",       //4
                "Next Time",
                "다음에",
				"в следующий раз",
				"La próxima vez que digas",
				"後で"
            });
            UIIDS.Add(6, new List<string>(){
                "搜索中…",   // 5
                "Searching…",
                "검색 중…",
				"поиск…",
				"Búsqueda ...",
				"検索中・・・"
            });
            UIIDS.Add(7, new List<string>(){
                "蓝牙枪列表",    //6
                "Gun List",
                "장비 목록",
				"синий зуб ружьё",
				"Arma una lista de Bluetooth",
				"デバイス表"
            });
            UIIDS.Add(8, new List<string>(){
                "名称",    //7
                "Name",
                "게임 이름",
				"Имя игры\u00A0",
				"Nombre",
				"名前"
            });
            UIIDS.Add(9, new List<string>(){
                "连接中…",    //8
                "Connecting…",
                "연결 중...",
				"подключение...",
				"Conectado en ...",
				"接続中・・・"
            });
            UIIDS.Add(10, new List<string>(){
                "激活成功",    //9 
                "Activate successful",
                "활성화, 성공",
				"Активировать успеха",
				"La activación tiene éxito",
				"成功"
            });
            UIIDS.Add(11, new List<string>(){
                "激活失败：无效的激活码",   //10
            "Active failure: invalid code",
            "잘못된 활성화 코드를",
			"Неверный код активации",
			"Error de activación: código de activación no válido",
			"失敗：コードが無効"
            });
            UIIDS.Add(12, new List<string>(){
            "激活失败：网络连接错误",       // 11
            "Active failure: no network connected",
            "네트워크 연결 오류",
			"Ошибка подключения к сети",
			"Error de activación: error de conexión de red",
			"失敗：ネットワーク切断"
            });
            UIIDS.Add(13, new List<string>(){
            "请扫描包装附送二维码激活蓝牙枪",  // 12
            "Please scan qr code to activate the bluetooth gun",          
            "스캔 이차원 코드 활성화 게임",
			"сканирования двумерных кодов активации игры",
			"Por favor, escanee el paquete con un código bidimensional para activar el arma Bluetooth",
			"QRコードをスキャンしてARガンを起動"
            });
            UIIDS.Add(14, new List<string>(){
                "激活次数超出",    //13
                "Activate the number beyond",
                "활성화 횟수 초과",
				"Активировать  недостаточное число",
				"Tiempo de activación superado",
				"回数超過"
            });
            UIIDS.Add(15, new List<string>(){
                "蓝牙连接失败",     // 14
                "Ble connect fail",
                "블루투스 연결 실패",
				"Ошибка соединения\u00A0bluetooth",
				"Error de conexión Bluetooth",
				"接続失敗"
            });
            UIIDS.Add(16, new List<string>(){
            "重试",            //  15
            "Retry",
            "케이조쿠",
			"Повторить попытку",
			"Intenta de nuevo",
			"リトライ"
            });
            UIIDS.Add(17, new List<string>(){
            "版本检测中....", // 16
            "Version Checking…",     	
			"검사 판본에는...",
			"версии  обнаружения",
			"Prueba de versión…",
			"バージョンテスト"
            });
            UIIDS.Add(18, new List<string>(){
                "网络检测中....", // 17
                "Network Detection",
				"네트워크를 측정하다…",
				"Тестирование сети в",
				"Prueba de red…",
				"ネットワークテスト"
            });
            UIIDS.Add(19, new List<string>(){
            "手机不支持陀螺仪，无法进行游戏",// 18
            "The phone doesn't support the gyroscope, it can't play games",
		    "핸드폰 안 지원 회전의  게임을 할 수 없다",
			"Не обнаруживает гироскоп   не могу  играть в игры",
			"El teléfono no es compatible con el giroscopio, no puede jugar el juego",
			"携帯電話はジャイロスコープをサポートしていない、ゲームをプレイすることはできません"
            });
            UIIDS.Add(20, new List<string>(){
                "退出", // 19
                "Quit",
                "종료",
				"выход",
				"Salir",
				"退出"
            });
            // From key 21 on, only slot 0 holds Chinese text and the other five slots repeat the
            // English string, so every non-zero slot shows English for these ids.
            UIIDS.Add(21, new List<string>(){
                "运动健康数据", // 20
                "Sports health data",
                "Sports health data",
                "Sports health data",
                "Sports health data",
                "Sports health data"
            });
            UIIDS.Add(22, new List<string>(){
                "腰部运动", // 21
                "Waist movement",
                "Waist movement",
                "Waist movement",
                "Waist movement",
                "Waist movement"
            });
            UIIDS.Add(23, new List<string>(){
                "颈部运动", // 22
                "Neck exercise",
                "Neck exercise",
                "Neck exercise",
                "Neck exercise",
                "Neck exercise"
            });
            UIIDS.Add(24, new List<string>(){
                "肩部运动", // 23
                "Shoulder movement",
                "Shoulder movement",
                "Shoulder movement",
                "Shoulder movement",
                "Shoulder movement"
            });
            UIIDS.Add(25, new List<string>(){
                "次", // 24
                "times",
                "times",
                "times",
                "times",
                "times"
            });
            UIIDS.Add(26, new List<string>(){
                "确定", // 25
                "OK",
                "OK",
                "OK",
                "OK",
                "OK"
            });
            UIIDS.Add(27, new List<string>(){
                "邮箱/用户名", // 26
                "E-mail/Username",
                "E-mail/Username",
                "E-mail/Username",
                "E-mail/Username",
                "E-mail/Username"
            });
            UIIDS.Add(28, new List<string>(){
                "密码", // 27
                "Password",
                "Password",
                "Password",
                "Password",
                "Password"
            });
            UIIDS.Add(29, new List<string>(){
                "小C登录", // 28
                "XiaoC Login",
                "XiaoC Login",
                "XiaoC Login",
                "XiaoC Login",
                "XiaoC Login"
            });
            UIIDS.Add(30, new List<string>(){
                "账号登录", // 29
                "Login",
                "Login",
                "Login",
                "Login",
                "Login"
            });
            UIIDS.Add(31, new List<string>(){
                "快速登录", // 30
                "Quick login",
                "Quick login",
                "Quick login",
                "Quick login",
                "Quick login"
            });
            UIIDS.Add(32, new List<string>(){
                "输入小C账号密码登录或APP授权登录", // 31
                "Enter a XiaoC account password login or APP authorized login",
                "Enter a XiaoC account password login or APP authorized login",
                "Enter a XiaoC account password login or APP authorized login",
                "Enter a XiaoC account password login or APP authorized login",
                "Enter a XiaoC account password login or APP authorized login"
            });
            UIIDS.Add(33, new List<string>(){
                "当前为健康模式", // 32
                "Health model",
                "Health model",
                "Health model",
                "Health model",
                "Health model"
            });
            UIIDS.Add(34, new List<string>(){
                "当前为普通模式", // 33
                "Common pattern",
                "Common pattern",
                "Common pattern",
                "Common pattern",
                "Common pattern"
            });
            UIIDS.Add(35, new List<string>(){
                "游戏选择", // 34
                "Game selection",
                "Game selection",
                "Game selection",
                "Game selection",
                "Game selection"
            });
            UIIDS.Add(36, new List<string>(){
                "账号密码输入错误,请核对后再次输入", // 35
                "Account password input error please try again",
                "Account password input error please try again",
                "Account password input error please try again",
                "Account password input error please try again",
                "Account password input error please try again"
            });
            UIIDS.Add(37, new List<string>(){
                "用户名或密码不能为空", // 36
                "User name or password cannot be empty",
                "User name or password cannot be empty",
                "User name or password cannot be empty",
                "User name or password cannot be empty",
                "User name or password cannot be empty"
            });
        }
        // GetIDS() is treated as a one-based language number and turned into a zero-based slot: a
        // value of 2 gives index 1, the English entry of each list. The number is read on every
        // call rather than stored with the table, so a change takes effect on the next lookup
        // without rebuilding UIIDS.
        int index = ArGunImpl.Instance.IDSImpl.GetIDS() - 1;
        // The bound is taken from the list for key 1, which has six entries; since every list here
        // is six long, it holds for any id. Example: GetIDS() returning 7 gives index 6, which is
        // not less than 6, so the index falls back to slot 0.
        if (index >= UIIDS[1].Count)
        {
            // Slot 0 is the Chinese entry, so a language number above six shows Chinese text.
            index = 0;
        }
        // An id that is not a key of the table, anything outside 1 to 37 here, makes the indexer
        // throw KeyNotFoundException. Ids are not clamped the way the slot is.
        return UIIDS[id][index];
    }
}
