/*
 * Bridges Unity to a native Android Bluetooth controller manager by exchanging JSON strings.
 * Outbound commands are built with JsonUtility and passed to a static Java method through
 * unity2argun. Inbound messages arrive at handleArGunMsg, which reads the command name and hands
 * the raw string to a handler that parses its own payload type. Awake builds the table of known
 * service layouts and the handler map, and Start binds the Java class and sends that table in an
 * init command. connectDevice picks a random nonce per device, which each ArGunConnect uses in an
 * MD5-based tag check before it de-duplicates keys, rescales rockers and forwards events to its
 * IConnect callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class ArGun : MonoBehaviour
{

    /// <summary>
    /// Live connections keyed by the DeviceID the native layer reports. handleOnConnectState adds
    /// an entry the first time an id reports a connection state, and handleOnDisconnectState
    /// removes it. The keyboard, rocker and battery handlers drop messages for ids that have no
    /// entry here, so events for a device that never reported a connection, or that has already
    /// disconnected, go nowhere.
    /// </summary>
    protected Dictionary<int, ArGunConnect> connects = new Dictionary<int, ArGunConnect>();

    /// <summary>
    /// Receives discovery events; when it is null, new-device and clean reports are dropped without
    /// being parsed.
    /// </summary>
    public ArGun.ISearch search_callback;
    /// <summary>
    /// Handed to each ArGunConnect when it is created, so assigning a different callback later does
    /// not reach connections already in connects. A connection built while this is null drops every
    /// event it receives.
    /// </summary>
    public ArGun.IConnect connect_callback;
    /// <summary>
    /// Read only in Awake: when true the service table starts empty and only the entry added after
    /// it is known. It must therefore be set before Awake runs, for example in the Inspector, to
    /// have any effect.
    /// </summary>
    public bool justHongQi = false;
    /// <summary>
    /// Self-contained MD5 digest used by notifyKeyboard to check key packets. get resets the four
    /// state words, pads the input into 16-word blocks with add, runs mainLoop on each block and
    /// serializes the state with output. Because state and strlength live on the instance, one
    /// instance must not run two get calls at the same time, but it can be reused for one call
    /// after another since get starts from the initial values each time.
    /// </summary>
    private class MD5
    {
        /// <summary>
        /// Initial values of the four chaining words, copied into state at the start of every get.
        /// </summary>
        private static readonly uint A = 0x67452301;
        private static readonly uint B = 0xefcdab89;
        private static readonly uint C = 0x98badcfe;
        private static readonly uint D = 0x10325476;

        //常数ti可以用公式floor(abs(sin(i+1))×(2pow32)得到
        //ti 即 k
        private static readonly uint[] k = {
			0xd76aa478, 0xe8c7b756, 0x242070db, 0xc1bdceee, 0xf57c0faf,  0X4787c62a, 0xa8304613, 0xfd469501,0x698098d8,  0X8b44f7af, 0xffff5bb1, 0x895cd7be, 0x6b901122,  0Xfd987193, 0xa679438e, 0x49b40821,0xf61e2562,  0Xc040b340, 0x265e5a51, 0xe9b6c7aa,0xd62f105d, 0X02441453, 0xd8a1e681, 0xe7d3fbc8,0x21e1cde6,  0Xc33707d6, 0xf4d50d87, 0x455a14ed,0xa9e3e905,  0Xfcefa3f8, 0x676f02d9, 0x8d2a4c8a,0xfffa3942,  0X8771f681, 0x6d9d6122, 0Xfde5380c, 0xa4beea44,0x4bdecfa9,  0Xf6bb4b60, 0xbebfbc70, 0x289b7ec6,0xeaa127fa,  0Xd4ef3085, 0X04881d05, 0xd9d4d039, 0xe6db99e5,0x1fa27cf8,  0Xc4ac5665, 0xf4292244, 0x432aff97, 0xab9423a7,0xfc93a039,  0X655b59c3, 0x8f0ccc92, 0Xffeff47d, 0x85845dd1,0x6fa87e4f,  0Xfe2ce6e0, 0xa3014314, 0x4e0811a1, 0xf7537e82,0xbd3af235,  0X2ad7d2bb, 0xeb86d391
		};

        //向左位移数，计算方法未知
        private static readonly int[] s = {
			7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22,
			5,  9, 14, 20, 5,  9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20,
			4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23,
			6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21
		};
        /// <summary>
        /// Number of 32-bit words produced by add, always a multiple of 16. get divides it by 16 to
        /// know how many blocks to feed to mainLoop, so add must run before that loop reads it.
        /// </summary>
        private uint strlength;//in 32bits,s length.

        /// <summary>
        /// Chaining words a, b, c and d; mainLoop adds each block's result into them and output
        /// reads them in this order.
        /// </summary>
        private uint[] state = new uint[4];
        //向左位移的方法
        private static uint shift(uint x, int n)
        {
            // Rotates x left by n bits: the bits shifted out on the left come back in on the
            // right. The amounts in s range from 4 to 23, so neither shift ever reaches 0 or 32
            // bits.
            return (x << n) | (x >> (32 - n));
        }

        //以下四个函数为轮函数，即图中四轮
        private static uint F(uint x, uint y, uint z)
        {
            // Round-one mixer: each result bit is taken from y where x has a 1 and from z where x
            // has a 0.
            return (x & y) | ((~x) & z);
        }

        private static uint G(uint x, uint y, uint z)
        {
            // Round-two mixer: each result bit is taken from x where z has a 1 and from y where z
            // has a 0.
            return (x & z) | (y & (~z));
        }

        private static uint H(uint x, uint y, uint z)
        {
            // Round-three mixer: the bitwise parity of the three words.
            return x ^ y ^ z;
        }

        private static uint I(uint x, uint y, uint z)
        {
            return y ^ (x | (~z));
        }

        /// <summary>
        /// Compresses one 16-word block into state. Each of the 64 steps picks a mixer and a
        /// message word index g by round, adds a, the mixer result, the step constant and that
        /// message word, rotates the sum by the step's amount, adds it into b, and shifts the four
        /// working words one place. M must hold exactly 16 words, as g ranges from 0 to 15.
        /// </summary>
        private void mainLoop(uint[] M)
        {
            uint f, g;
            uint a = state[0];
            uint b = state[1];
            uint c = state[2];
            uint d = state[3];

            // g walks the block in a different order per round: round one uses i itself, later
            // rounds use 5i+1, 3i+5 and 7i, each modulo 16. For example i=17 gives 86 mod 16 = 6,
            // i=33 gives 104 mod 16 = 8, and i=50 gives 350 mod 16 = 14, so every round visits all
            // 16 words once.
            for (uint i = 0; i < 64; i++)
            {
                if (i < 16)
                {
                    f = F(b, c, d);
                    g = i;
                }
                else if (i < 32)
                {
                    f = G(b, c, d);
                    g = ((5 * i) + 1) % 16;
                }
                else if (i < 48)
                {
                    f = H(b, c, d);
                    g = ((3 * i) + 5) % 16;
                }
                else
                {
                    f = I(b, c, d);
                    g = (7 * i) % 16;
                }
                // Rotates the working words: the old d becomes the new a, c moves to d, b moves to
                // c, and only b receives the newly mixed value. The temporary holds d because d is
                // overwritten first.
                uint tmp = d;
                d = c;
                c = b;
                // The sum wraps modulo 2^32, as uint arithmetic does in the default unchecked
                // context, and that wrap is part of the digest.
                b += shift(a + f + k[i] + M[g], s[i]);
                a = tmp;
            }
            // Adds the block result into the chaining words, again wrapping modulo 2^32, so the
            // next block starts from this sum rather than from the initial values.
            state[0] += a;
            state[1] += b;
            state[2] += c;
            state[3] += d;
        }

        /// <summary>
        /// Pads the input into whole 64-byte blocks of 32-bit words: the input bytes, one 0x80
        /// byte, zeros, then the bit length. num is the block count: 10 bytes give (10+8)/64+1 = 1
        /// block of 16 words, while 56 bytes give 64/64+1 = 2 blocks, because the 0x80 byte and the
        /// 8-byte length no longer fit after them in one block.
        /// </summary>
        private uint[] add(byte[] str)
        {
            var num = (((uint)str.Length + 8) / 64) + 1;
            uint[] strByte = new uint[num * 16];//64
            strlength = num * 16;//64
            for (uint i = 0; i < num * 16; i++)
                strByte[i] = 0;
            for (uint i = 0; i < str.Length; i++)
            {
                // Packs byte i into word i/4 at bit offset 8*(i%4), so bytes enter each word
                // little-endian; for i=6 that is word 1, bits 16 to 23.
                strByte[i >> 2] |= ((uint)((int)str[i]) << (int)(i % 4 *
                                      8));
            }
            // Places the 0x80 terminator in the byte right after the input; with 10 bytes it lands
            // in word 2 at bit 16. The block count always leaves room for it plus the length
            // words, so this index stays inside the array.
            strByte[str.Length / 4] |= (uint)0x80 << (int)(str.Length %
                                      4 * 8);

            // The bit length goes in the second-to-last word, for example 80 for 10 bytes. The
            // last word is left zero, so only the low 32 bits of the length are stored.
            strByte[num * 16 - 2] = (uint)(str.Length * 8);
            return strByte;
        }

        /// <summary>
        /// Serializes the four state words low byte first into the 16-byte digest: b[0] is the
        /// lowest byte of state[0] and b[15] the highest byte of state[3].
        /// </summary>
        private byte[] output()
        {
            byte[] b = new byte[16];

            for (int i = 0; i < state.Length; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    b[j + i * 4] = (byte)((state[i] >> j * 8) & 255);
                }
            }
            return b;
        }

        /// <summary>
        /// Returns the 16-byte digest of source. state must be reset here because mainLoop
        /// accumulates into it; without the reset a second call on the same instance would continue
        /// from the previous digest and give a different result for the same input.
        /// </summary>
        public byte[] get(byte[] source)
        {
            state[0] = A;
            state[1] = B;
            state[2] = C;
            state[3] = D;

            uint[] a = add(source);
            // Copies each 16-word slice into its own array because mainLoop indexes M from 0 to 15
            // rather than taking an offset.
            for (int i = 0; i < (strlength / 16); i++)
            {
                uint[] num = new uint[16];
                for (uint j = 0; j < 16; j++)
                {
                    num[j] = a[i * 16 + j];
                }
                mainLoop(num);
            }
            return output();
        }
    }
    /// <summary>
    /// Passed to each new ArGunConnect; when true, one specific license string reported by a device
    /// is replaced with null before OnConnectState sees it.
    /// </summary>
    public bool skipErrorLicense = true;
    /// <summary>
    /// Messages in both directions are parsed and built with JsonUtility, which maps public field
    /// names to JSON keys, so renaming a field in any of these payload classes changes the format
    /// the native side must match. command selects the handler on the way in and the native action
    /// on the way out.
    /// </summary>
    [System.Serializable]
    public class JsonCommand
    {
        public string command;
    }

    /// <summary>
    /// Payload of OnNewDevice; when gun is absent, handleOnNewDevice reports nothing.
    /// </summary>
    [System.Serializable]
    public class NewArGun : JsonCommand
    {
        public ArGunInfo gun;
    }



    /// <summary>
    /// Per-device state and event filter for one connected controller. It holds the session nonce
    /// and service settings, checks and de-duplicates key packets, rescales rocker values by
    /// battery level, and forwards results to the IConnect callback it was built with; every notify
    /// method does nothing toward the callback when that callback is null.
    /// </summary>
    public class ArGunConnect
    {
        /// <summary>
        /// Session nonce, set from randoms when the connection is created and again when a repeated
        /// connect report arrives; notifyKeyboard only accepts packets whose bytes 4 to 7 equal it.
        /// </summary>
        public int _random;
        /// <summary>
        /// Device id passed to the callbacks. The constructor does not set it, so it is 0 until
        /// handleOnConnectState assigns it right after creation.
        /// </summary>
        public int _did;
        protected BleInfo _args;
        protected ArGun.IConnect _callback;
        /// <summary>
        /// Copied from the owner at construction, so changing skipErrorLicense later does not
        /// affect this connection.
        /// </summary>
        private readonly bool _skip_error_license;

        /// <summary>
        /// Last reported battery level, starting at 100 so that battery scaling (100*v/100) leaves
        /// rocker values unchanged until a first battery report arrives.
        /// </summary>
        private uint _battery = 100U;
        /// <summary>
        /// Raw, unscaled rocker readings by rocker number, kept so notifyBatteryChange can replay
        /// them through the scaling when the battery level changes.
        /// </summary>
        private Dictionary<uint, uint> _rockerValues = new Dictionary<uint, uint>();

        public ArGunConnect(ArGun.IConnect callback, BleInfo args, int random, bool skip_error_license)
        {
            _skip_error_license = skip_error_license;
            _callback = callback;
            _args = args;
            _random = random;
        }

        public void notifyConnectState(ConnectState state)
        {

            if (_callback != null)
            {
                string license = state.license;
                // When the flag is set, one fixed license value is treated as absent and the
                // callback receives null instead; any other license, including null, passes
                // through unchanged.
                if (_skip_error_license && license != null && license == "d8DC1-RK17g-63qDO")
                {
                    Debug.Log("发现早期错误激活码, 无视它");
                    license = null;
                }
                _callback.OnConnectState(_did, state.IsSucc,state.HasVibration, license);
            }
        }
        /// <summary>
        /// Last known pressed state per key number, used to drop a repeated press or a repeated
        /// release of the same key. A key with no entry yet always lets its first event through,
        /// whichever direction it is.
        /// </summary>
        protected Dictionary<int, bool> _pressesState = new Dictionary<int, bool>();

        /// <summary>
        /// Checks and decodes one 9-byte key packet: bytes 0 to 3 are a tag, bytes 4 to 7 the
        /// session nonce, byte 8 the event id. A packet reaches OnKeyPress only if its length is 9,
        /// its nonce equals _random, its tag matches the MD5 check below, and it changes the key's
        /// stored state; every rejection is logged and dropped.
        /// </summary>
        public void notifyKeyboard(byte[] data)
        {
            if (_callback != null)
            {
                if (data.Length == 9)
                {
                    Debug.Log(string.Format("argun: {0:x2}{1:x2}{2:x2}{3:x2}{4:x2}{5:x2}{6:x2}{7:x2}{8:x2}", data[0], data[1], data[2], data[3], data[4], data[5], data[6], data[7], data[8]));
                    byte[] encryption = new byte[]{data[0], data[1], data[2], data[3]};
                    // BitConverter reads the four bytes in the machine's byte order, which must
                    // match how the native side writes the nonce it received from connectDevice.
                    int rid = System.BitConverter.ToInt32(data, 4);

                    if (rid == _random)
                    {
                        byte id = data[8];

                        MD5 md5 = new MD5();
                        // Builds the text x, then the service key, then the nonce in decimal (a
                        // negative nonce keeps its minus sign), as UTF-8. The leading x is a
                        // single byte, so overwriting s[0] with the event id puts the id first
                        // without shifting the rest; the tag thus depends on the id, the service
                        // key and the nonce together.
                        byte[] s = System.Text.Encoding.UTF8.GetBytes(string.Format("x{0:s}{1:d}", _args.key, rid));
                        s[0] = id;
                        byte[] result = md5.get(s);

                        // The expected tag is digest bytes 2, 5, 11 and 13, in that order,
                        // compared byte by byte with the packet's first four bytes; the first
                        // mismatch logs both values and drops the packet before any key state
                        // changes.
                        byte[] mmd5 = new byte[]{result[2], result[5], result[11], result[13]};
                        if (mmd5.Length == encryption.Length)
                        {
                            for(int i = 0; i < mmd5.Length; ++i)
                            {
                                if (mmd5[i] != encryption[i])
                                {
                                    Debug.Log(string.Format("argun: 加密算法期望[{0:x2}{1:x2}{2:x2}{3:x2}], 收到[{4:x2}{5:x2}{6:x2}{7:x2}]", mmd5[0], mmd5[1], mmd5[2], mmd5[3], encryption[0], encryption[1], encryption[2], encryption[3]));
                                    return;
                                }
                            }
                        }
                        // The low bit of id carries press or release: even means pressed, odd
                        // means released, and reversePress flips that. key pairs consecutive ids:
                        // id 1 gives key 1 released, id 2 key 1 pressed, id 3 key 2 released, id 4
                        // key 2 pressed since (4+1)>>1 = 2, and id 0 gives key 0 pressed.
                        bool is_down = ((id & 1) == 0) ^ _args.reversePress;
                        int key = (id+1)>>1;

                        Debug.Log(string.Format("argun: {0:d}号键,{1:s}", key, is_down?"按下":"释放"));
                        if (_pressesState.ContainsKey(key) && _pressesState[key] == is_down)
                        {
                            Debug.LogError("argun: 检测了重复事件");
                            return;
                        }
                        // The new state is stored before the callback runs, so the next event for
                        // this key is compared against it even if OnKeyPress throws.
                        _pressesState[key] = is_down;
                        _callback.OnKeyPress(is_down, key);
                    }
                    else
                    {
                        Debug.LogError("argun: 异常随机数: " + rid + "; 应该为:" + _random);
                    }
                }
                else
                {
                    Debug.LogError("argun: 异常数据长度: " + data.Length);
                }
            }
        }

        /// <summary>
        /// Normalizes a rocker reading to 0..1 and reports it. The raw value is stored first, then
        /// optionally scaled by battery, clamped to 100, inverted, and divided by 100. Example: raw
        /// 60 at battery 80 with battery scaling gives 100*60/80 = 75; on rocker 2 that becomes
        /// 100-75 = 25 and is reported as 0.25.
        /// </summary>
        public void notifyRockerChange(uint rocker, uint v)
        {
            _rockerValues[rocker] = v;
            // Storing the raw value before this step is what lets notifyBatteryChange recompute it
            // later; a battery level of 0 skips the scaling instead of dividing by zero.
            if (_args.buildrockerBybattery && _battery != 0)
            {
                v = (uint)(100.0f * v / _battery);
            }
            // The clamp keeps the 100 - v below from wrapping around, as unsigned subtraction
            // would for any v over 100; a raw 120 at battery 100 is reported as 1.0, or 0.0 on
            // rocker 2.
            if (v > 100)
            {
                v = 100;
            }

            // Rocker 2 is always inverted, rocker 1 only when reverseUpdown is set, and any other
            // rocker number passes through unchanged.
            switch (rocker)
            {
                case 1:
                    {
                        if(_args.reverseUpdown){
                            v=100-v;
                        }
                        break;
                    }
                case 2:
                    {
                        v = 100 - v;
                        break;
                    }
            }

            if (_callback != null)
            {
                _callback.OnRockerChange(rocker, v / 100.0f);
            }
        }

        /// <summary>
        /// Reports the disconnect with the _did assigned at connection time;
        /// handleOnDisconnectState removes this object right after this call.
        /// </summary>
        public void notifyDisconnect(bool IsSucc)
        {
            if (_callback != null)
            {
                _callback.OnDisconnectState(_did, IsSucc);
            }
        }

        /// <summary>
        /// Always reports the new level. Only when it differs from the stored one does it update
        /// _battery and replay every stored raw rocker value, so battery-scaled rockers are
        /// re-reported with the new divisor even though the rockers themselves did not move; a
        /// repeated identical level triggers no replay.
        /// </summary>
        public void notifyBatteryChange(uint battery)
        {
            if (_callback != null)
            {
                _callback.OnBatteryChange((int)battery);
            }
            if (_battery != battery)
            {
                _battery = battery;
                // Iterates over a copy because notifyRockerChange writes into _rockerValues, and
                // changing a Dictionary while enumerating it can make the enumerator throw.
                Dictionary<uint, uint> dc = new Dictionary<uint, uint>(_rockerValues);
                foreach (KeyValuePair<uint, uint> kv in dc)
                {
                    notifyRockerChange(kv.Key, kv.Value);
                }
            }
        }
    }

    /// <summary>
    /// Payload of OnConnectState; service selects the device layout through the service table, and
    /// license passes through the filter in notifyConnectState before reaching the callback.
    /// </summary>
    [System.Serializable]
    public class ConnectState : JsonCommand
    {
        public int DeviceID;
        public bool IsSucc;
        public string service;
        public bool HasVibration;
        public string license;
    }

    [System.Serializable]
    public class DisconnectState : JsonCommand
    {
        public int DeviceID;
        public bool IsSucc;
    }

    /// <summary>
    /// Payload of OnKeyboard; data carries the raw packet that notifyKeyboard checks for length,
    /// nonce and tag.
    /// </summary>
    [System.Serializable]
    protected class Keyboard : JsonCommand
    {
        public string service;
        public byte[] data;
        public int DeviceID;
    }

    /// <summary>
    /// Payload of OnRockerChange; value is the raw reading before battery scaling, clamping and
    /// inversion.
    /// </summary>
    [System.Serializable]
    protected class OnRockerChange : JsonCommand
    {
        public uint rocker;
        public uint value;
        public int DeviceID;
    }

    /// <summary>
    /// Payload of OnBatteryChange; value is compared with the connection's stored level to decide
    /// whether rockers are replayed.
    /// </summary>
    [System.Serializable]
    protected class OnBatteryChange : JsonCommand
    {
        public uint value;
        public int DeviceID;
    }

    /// <summary>
    /// Nonce chosen by connectDevice for each device id and overwritten on every call for that id.
    /// handleOnConnectState indexes it directly, so a connect report for an id that connectDevice
    /// never issued makes the indexer throw KeyNotFoundException.
    /// </summary>
    protected Dictionary<int, int> randoms = new Dictionary<int, int>();
    /// <summary>
    /// Known service layouts keyed by upper-case service UUID, built in Awake. handleOnConnectState
    /// matches the key, not the service field inside each entry, which is why entries whose service
    /// field is lower case still resolve.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, BleInfo> mBleInfos;



    /// <summary>
    /// Maps an incoming command name to its handler; filled in Awake and read by handleArGunMsg.
    /// </summary>
    private Dictionary<string, System.Action<string>> handlers = new Dictionary<string, System.Action<string>>();

    /// <summary>
    /// Handle to the Java manager class; it stays null until initNative runs, and unity2argun sends
    /// nothing while it is null.
    /// </summary>
    AndroidJavaClass argun;
    /// <summary>
    /// Unity runs Awake before Start, so mBleInfos and handlers are ready here. initNative must
    /// come before init, because init sends through unity2argun, which sends nothing without the
    /// Java handle.
    /// </summary>
    void Start()
    {
        initNative();
        init();
    }

    // 这个是报告新的设备
    protected void handleOnNewDevice(string msg)
    {
        // Without a search callback the message is not parsed at all; a message without a gun
        // yields no report.
        if (search_callback != null)
        {
            NewArGun ngun = UnityEngine.JsonUtility.FromJson<NewArGun>(msg);
            if (ngun != null)
            {
                if (ngun.gun != null)
                {
                    search_callback.OnNewGun(ngun.gun);
                }
            }
        }
    }

    /// <summary>
    /// Creates or refreshes the connection for the reported device. A first report needs a known
    /// service, and an unknown one is logged with no callback fired. A repeat report without a
    /// disconnect in between keeps the existing object but takes the current nonce from randoms,
    /// since connectDevice may have issued a new one; its callback and service settings stay as
    /// they were.
    /// </summary>
    protected void handleOnConnectState(string msg)
    {
        Debug.Log("argun: " + msg);
        ConnectState state = UnityEngine.JsonUtility.FromJson<ConnectState>(msg);
        int did = state.DeviceID;
        if (!connects.ContainsKey(did))
        {
            BleInfo info;
            // Upper-casing the reported service lets the native side send it in any letter case,
            // since every table key is upper case; a missing entry or a null entry both count as
            // unknown.
            if (!mBleInfos.TryGetValue(state.service.ToUpper(), out info) || info == null)
            {
                Debug.Log("argun: 未知的设备");
                return;
            }
            connects[did] = new ArGunConnect(this.connect_callback, info, randoms[did], skipErrorLicense);
        }
        else
        {
			Debug.LogWarning("异常状态, 设备未断开，又连接了");
            connects[did]._random = randoms[did];
        }
        // _did is written on every report, before notifying, so the callback always receives the
        // id of the report being handled.
        ArGunConnect connect = connects[did];
        connect._did = did;
        connect.notifyConnectState(state);
    }

    /// <summary>
    /// Notifies before removing so the connection's callback still gets the event. Remove on an id
    /// that is not present does nothing, so a repeated disconnect for the same id only logs.
    /// </summary>
    protected void handleOnDisconnectState(string msg)
    {
        DisconnectState state = UnityEngine.JsonUtility.FromJson<DisconnectState>(msg);
        if (connects.ContainsKey(state.DeviceID))
        {
            connects[state.DeviceID].notifyDisconnect(state.IsSucc);
        }
        Debug.Log("argun: 移除设备：" + state.DeviceID);
        connects.Remove(state.DeviceID);
    }

    /// <summary>
    /// A keyboard message for an id without a connection, for example after a disconnect, is logged
    /// with the current connection count and dropped.
    /// </summary>
    protected void handleOnKeyboard(string msg)
    {
        Keyboard state = UnityEngine.JsonUtility.FromJson<Keyboard>(msg);
        Debug.Log("argun: keyboard:  连接数量: " + connects.Count + "; 设备ID: " + state.DeviceID);
        if (connects.ContainsKey(state.DeviceID))
        {
            connects[state.DeviceID].notifyKeyboard(state.data);
        }
    }

    protected void handleOnRockerChange(string msg)
    {
        OnRockerChange state = UnityEngine.JsonUtility.FromJson<OnRockerChange>(msg);
        Debug.Log("argun: " + UnityEngine.JsonUtility.ToJson(state) + (this != null));
        if (connects.ContainsKey(state.DeviceID))
        {
            connects[state.DeviceID].notifyRockerChange(state.rocker, state.value);
        }
    }

    protected void handleOnBatteryChange(string msg)
    {
        OnBatteryChange state = UnityEngine.JsonUtility.FromJson<OnBatteryChange>(msg);
        Debug.Log("argun: " + UnityEngine.JsonUtility.ToJson(state) + (this != null));
        if (connects.ContainsKey(state.DeviceID))
        {
            connects[state.DeviceID].notifyBatteryChange(state.value);
        }
    }

    protected void handleOnCreate(string msg)
    {
    }

    /// <summary>
    /// Forwarded only when a search callback is set; no message fields are read.
    /// </summary>
    protected void handleOnCleanArGuns(string msg)
    {
        if (search_callback != null)
        {
            search_callback.OnCleanGuns();
        }
    }

    /// <summary>
    /// Builds the service table and the handler map before Start uses them. Each table entry holds,
    /// for one service UUID, the random, keyboard and rocker UUIDs sent to the native side in init,
    /// plus the per-service key that notifyKeyboard mixes into the tag check.
    /// </summary>
    void Awake()
    {
        if (justHongQi)
        {
            mBleInfos = new Dictionary<string, BleInfo>();
        }
        else
        {
            // Entry keys are upper case to match the upper-cased lookup in handleOnConnectState,
            // while a few entries keep a lower-case service field, which is what init sends to the
            // native side. Entries here leave reversePress, reverseUpdown and buildrockerBybattery
            // at their defaults.
            mBleInfos = new Dictionary<string, BleInfo>
			{
				{
					"0000AC00-D102-11E1-9B23-00025B00B5B5",
					new BleInfo
					{
                        service = "0000AC00-D102-11E1-9B23-00025B00B5B5",
                        random = "0000AC0F-D102-11E1-9B23-00025B00B5B5",
                        keyboard = "0000AC01-D102-11E1-9B23-00025B00B5B5",
                        rocker = "0000AC04-D102-11E1-9B23-00025B00B5B5",
                        key = "cd3aee680e74a2ec64669bc92f2ef4ae",
					}
				},
				{
					"00001250-3AE3-43F9-AD49-64306B4F4513",
					new BleInfo
					{
                        service = "00001250-3AE3-43F9-AD49-64306B4F4513",
                        random = "00001251-3AE3-43F9-AD49-64306B4F4513",
                        keyboard = "00001252-3AE3-43F9-AD49-64306B4F4513",
                        rocker = "00001253-3AE3-43F9-AD49-64306B4F4513",
                        key = "f857f880c8b7317c50a19d8e97bf5332",
					}
				},
				{
					"0000A1A0-7C84-4086-97E7-E4E6D3BE52C7",
					new BleInfo
					{
                        service = "0000a1a0-7c84-4086-97e7-e4e6d3be52c7",
                        random = "0000a1a1-7c84-4086-97e7-e4e6d3be52c7",
                        keyboard = "0000a1a2-7c84-4086-97e7-e4e6d3be52c7",
                        rocker = "0000a1a3-7c84-4086-97e7-e4e6d3be52c7",
                        key = "142ba2c55246c94f8fa733c4fa47e63c",
					}
				},
				{
					"0000A4C0-7B8B-460C-8767-306AA9A66A86",
					new BleInfo
					{
                        service = "0000a4c0-7b8b-460c-8767-306aa9a66a86",
                        random = "0000a4c1-7b8b-460c-8767-306aa9a66a86",
                        keyboard = "0000a4c2-7b8b-460c-8767-306aa9a66a86",
                        rocker = "0000a4c3-7b8b-460c-8767-306aa9a66a86",
                        key = "2c550241f332f0202017f15769b2a6e1",
					}
				},
				{
					"000056EF-D9D6-AC23-9906-DD50703C63A9",
					new BleInfo
					{
                        service = "000056EF-D9D6-AC23-9906-DD50703C63A9",
                        random = "000034f1-d9d6-ac23-9906-dd50703c63a9",
                        keyboard = "000034f2-d9d6-ac23-9906-dd50703c63a9",
                        rocker = "000034f3-d9d6-ac23-9906-dd50703c63a9",
                        key = "S60sXVPOnqAnX$4ZgbsrGYiXBnW*w$JA",
					}
				},
				{
					"0000F180-BF71-4A51-BE24-37A836CAEB51",
					new BleInfo
					{
                        service = "0000F180-BF71-4A51-BE24-37A836CAEB51",
                        random = "0000f181-bf71-4a51-be24-37a836caeb51",
                        keyboard = "0000f182-bf71-4a51-be24-37a836caeb51",
                        rocker = "0000f183-bf71-4a51-be24-37a836caeb51",
                        key = "2fd90b61cc1130092b2949e713fc9863",
					}
				},
				{
					"0000DBF0-36C7-4B97-AC8E-92B213C5D06B",
					new BleInfo
					{
                        service = "0000DBF0-36C7-4B97-AC8E-92B213C5D06B",
                        random = "0000dbf1-36c7-4b97-ac8e-92b213c5d06b",
                        keyboard = "0000dbf2-36c7-4b97-ac8e-92b213c5d06b",
                        rocker = "0000dbf3-36c7-4b97-ac8e-92b213c5d06b",
                        key = "46383c8ac92e2369532df5d0f98eebbc",
					}
				},
				{
					"00007CB0-B1D5-415F-BDE6-A9589C8290AB",
					new BleInfo
					{
                        service = "00007CB0-B1D5-415F-BDE6-A9589C8290AB",
                        random = "00007cb1-b1d5-415f-bde6-a9589c8290ab",
                        keyboard = "00007cb2-b1d5-415f-bde6-a9589c8290ab",
                        rocker = "00007cb3-b1d5-415f-bde6-a9589c8290ab",
                        key = "9f7a54b4542e7997b03dff8a6086e304",
					}
				},
				{
					"000066F0-B568-47DB-B092-99EB1FCC87D9",
					new BleInfo
					{
                        service = "000066F0-B568-47DB-B092-99EB1FCC87D9",
                        random = "000066f1-b568-47db-b092-99eb1fcc87d9",
                        keyboard = "000066f2-b568-47db-b092-99eb1fcc87d9",
                        rocker = "000066f3-b568-47db-b092-99eb1fcc87d9",
                        key = "402bc0d5dc4c5b7f2e7e7112a9a90964",
					}
				},
				{
					"0000DB90-0B5F-4636-94D1-83E45B684805",
					new BleInfo
					{
                        service = "0000DB90-0B5F-4636-94D1-83E45B684805",
                        random = "0000db91-0b5f-4636-94d1-83e45b684805",
                        keyboard = "0000db92-0b5f-4636-94d1-83e45b684805",
                        rocker = "0000db93-0b5f-4636-94d1-83e45b684805",
                        key = "1f9abc5057fc2f04fb055522319820e2",
					}
				},
				{
					"000031B0-0517-4637-8156-58C4C13756EE",
					new BleInfo
					{
                        service = "000031B0-0517-4637-8156-58C4C13756EE",
                        random = "000031b1-0517-4637-8156-58c4c13756ee",
                        keyboard = "000031b2-0517-4637-8156-58c4c13756ee",
                        rocker = "000031b3-0517-4637-8156-58c4c13756ee",
                        key = "b6de2aa19300cdc7afee1660ace33c97",
					}
				},
				{
					"00009620-A0AA-4C60-B1B6-9F0F6276E6B7",
					new BleInfo
					{
                        service = "00009620-A0AA-4C60-B1B6-9F0F6276E6B7",
                        random = "00009621-a0aa-4c60-b1b6-9f0f6276e6b7",
                        keyboard = "00009622-a0aa-4c60-b1b6-9f0f6276e6b7",
                        rocker = "00009623-a0aa-4c60-b1b6-9f0f6276e6b7",
                        key = "6bc8d6f24a4d42ac0e3779dd4bb463f9",
					}
				},
				{
					"00003620-CD84-4531-89D2-4403F89EEE0F",
					new BleInfo
					{
                        service = "00003620-CD84-4531-89D2-4403F89EEE0F",
                        random = "00003621-cd84-4531-89d2-4403f89eee0f",
                        keyboard = "00003622-cd84-4531-89d2-4403f89eee0f",
                        rocker = "00003623-cd84-4531-89d2-4403f89eee0f",
                        key = "eaea3bff4ab25b03c531a847cdd0fa00",
					}
				},
				{
					"000099D0-BE61-4658-8275-27620E352019",
					new BleInfo
					{
                        service = "000099D0-BE61-4658-8275-27620E352019",
                        random = "000099d1-be61-4658-8275-27620e352019",
                        keyboard = "000099d2-be61-4658-8275-27620e352019",
                        rocker = "000099d3-be61-4658-8275-27620e352019",
                        key = "96936e3d5085e43584d9bc3f4f9cb803",
					}
				},
				{
					"0000FF80-24B5-4D25-BBE7-D20C165D06DC",
					new BleInfo
					{
                        service = "0000FF80-24B5-4D25-BBE7-D20C165D06DC",
                        random = "0000ff81-24b5-4d25-bbe7-d20c165d06dc",
                        keyboard = "0000ff82-24b5-4d25-bbe7-d20c165d06dc",
                        rocker = "0000ff83-24b5-4d25-bbe7-d20c165d06dc",
                        key = "a307932da6e24993b4d0def649d3d22b",
					}
				},
				{
					"0000D450-39F3-4392-900D-7B1E2B6E154D",
					new BleInfo
					{
                        service = "0000D450-39F3-4392-900D-7B1E2B6E154D",
                        random = "0000d451-39f3-4392-900d-7b1e2b6e154d",
                        keyboard = "0000d452-39f3-4392-900d-7b1e2b6e154d",
                        rocker = "0000d453-39f3-4392-900d-7b1e2b6e154d",
                        key = "d30070c27fa7237e5ce0cc85e3e88bf3",
					}
				},
				{
					"00008B90-942D-4C8B-82FD-E94ECB1D35E9",
					new BleInfo
					{
                        service = "00008B90-942D-4C8B-82FD-E94ECB1D35E9",
                        random = "00008b91-942d-4c8b-82fd-e94ecb1d35e9",
                        keyboard = "00008b92-942d-4c8b-82fd-e94ecb1d35e9",
                        rocker = "00008b93-942d-4c8b-82fd-e94ecb1d35e9",
                        key = "3da5add927b3614d5c0f5ddc3a782f82",
					}
				},
				{
					"0000E240-9ECB-475D-9D7D-D0E367590F3E",
					new BleInfo
					{
                        service = "0000E240-9ECB-475D-9D7D-D0E367590F3E",
                        random = "0000e241-9ecb-475d-9d7d-d0e367590f3e",
                        keyboard = "0000e242-9ecb-475d-9d7d-d0e367590f3e",
                        rocker = "0000e243-9ecb-475d-9d7d-d0e367590f3e",
                        key = "94bbf56359aeb155604f845d552b5c69",
					}
				},
				{
					"00008620-D932-4438-9CEB-6B431B5C8D85",
					new BleInfo
					{
                        service = "00008620-D932-4438-9CEB-6B431B5C8D85",
                        random = "00008621-d932-4438-9ceb-6b431b5c8d85",
                        keyboard = "00008622-d932-4438-9ceb-6b431b5c8d85",
                        rocker = "00008623-d932-4438-9ceb-6b431b5c8d85",
                        key = "56231b1b483ea7f193c0a432de3a01ac",
					}
				},
				{
					"00004990-9D11-4352-8984-15DFAC4AF403",
					new BleInfo
					{
                        service = "00004990-9D11-4352-8984-15DFAC4AF403",
                        random = "00004991-9d11-4352-8984-15dfac4af403",
                        keyboard = "00004992-9d11-4352-8984-15dfac4af403",
                        rocker = "00004993-9d11-4352-8984-15dfac4af403",
                        key = "1ad6e1180cc1a93741aa6b22423fac1d",
					}
				},
				{
					"0000CBE0-5E38-4A8F-8D5D-A4712F0E2E90",
					new BleInfo
					{
                        service = "0000CBE0-5E38-4A8F-8D5D-A4712F0E2E90",
                        random = "0000cbe1-5e38-4a8f-8d5d-a4712f0e2e90",
                        keyboard = "0000cbe2-5e38-4a8f-8d5d-a4712f0e2e90",
                        rocker = "0000cbe3-5e38-4a8f-8d5d-a4712f0e2e90",
                        key = "a7d7f79f4fe9d9049528df0d3779a7b7",
					}
				},
				{
					"000045E0-B77A-4C82-8C1B-2BDFB22EBD71",
					new BleInfo
					{
                        service = "000045E0-B77A-4C82-8C1B-2BDFB22EBD71",
                        random = "000045e1-b77a-4c82-8c1b-2bdfb22ebd71",
                        keyboard = "000045e2-b77a-4c82-8c1b-2bdfb22ebd71",
                        rocker = "000045e3-b77a-4c82-8c1b-2bdfb22ebd71",
                        key = "7791e51bebd9811728779e34ecafd2f9",
					}
				},
				{
					"00008D60-5321-4D84-9F46-EC0C9995EC31",
					new BleInfo
					{
                        service = "00008D60-5321-4D84-9F46-EC0C9995EC31",
                        random = "00008d61-5321-4d84-9f46-ec0c9995ec31",
                        keyboard = "00008d62-5321-4d84-9f46-ec0c9995ec31",
                        rocker = "00008d63-5321-4d84-9f46-ec0c9995ec31",
                        key = "01d1ff9a12ea49ee2141147b775c78d1",
					}
				},
				{
					"0000B380-BD23-4DFD-B3AC-B283EED5A9F6",
					new BleInfo
					{
                        service = "0000B380-BD23-4DFD-B3AC-B283EED5A9F6",
                        random = "0000b381-bd23-4dfd-b3ac-b283eed5a9f6",
                        keyboard = "0000b382-bd23-4dfd-b3ac-b283eed5a9f6",
                        rocker = "0000b383-bd23-4dfd-b3ac-b283eed5a9f6",
                        key = "770a61e2e16c2c52f17ae01c6861180d",
					}
				},
				{
					"00000A20-F89C-49DA-8304-49EC783B7CE6",
					new BleInfo
					{
                        service = "00000A20-F89C-49DA-8304-49EC783B7CE6",
                        random = "00000a21-f89c-49da-8304-49ec783b7ce6",
                        keyboard = "00000a22-f89c-49da-8304-49ec783b7ce6",
                        rocker = "00000a23-f89c-49da-8304-49ec783b7ce6",
                        key = "fb0de407bfdb091735ad5134a51d2db5",
					}
				},
				{
					"00002F20-92FE-4918-AB9E-D1E28578D984",
					new BleInfo
					{
                        service = "00002F20-92FE-4918-AB9E-D1E28578D984",
                        random = "00002f21-92fe-4918-ab9e-d1e28578d984",
                        keyboard = "00002f22-92fe-4918-ab9e-d1e28578d984",
                        rocker = "00002f23-92fe-4918-ab9e-d1e28578d984",
                        key = "4811d7c95b518033406ce75c2ede39e4",
					}
				},
				{
					"000015E0-B64A-4342-85DA-778D6228DD93",
					new BleInfo
					{
                        service = "000015E0-B64A-4342-85DA-778D6228DD93",
                        random = "000015e1-b64a-4342-85da-778d6228dd93",
                        keyboard = "000015e2-b64a-4342-85da-778d6228dd93",
                        rocker = "000015e3-b64a-4342-85da-778d6228dd93",
                        key = "cf55cd38a2e63bc42ac454091139ed17",
					}
				},
				{
					"00001310-E7DB-4E6C-BBF1-ADF74789B551",
					new BleInfo
					{
                        service = "00001310-E7DB-4E6C-BBF1-ADF74789B551",
                        random = "00001311-e7db-4e6c-bbf1-adf74789b551",
                        keyboard = "00001312-e7db-4e6c-bbf1-adf74789b551",
                        rocker = "00001313-e7db-4e6c-bbf1-adf74789b551",
                        key = "2bb1b2355ab77da1393704db48117404",
					}
				},
				{
					"000052C0-307E-44EF-91E1-C79CADD3615E",
					new BleInfo
					{
                        service = "000052C0-307E-44EF-91E1-C79CADD3615E",
                        random = "000052c1-307e-44ef-91e1-c79cadd3615e",
                        keyboard = "000052c2-307e-44ef-91e1-c79cadd3615e",
                        rocker = "000052c3-307e-44ef-91e1-c79cadd3615e",
                        key = "a8b1b10192f37ae6a0284303626b562f",
					}
				},
				{
					"00008C00-4DD8-4383-839E-88ECD31C26D2",
					new BleInfo
					{
                        service = "00008C00-4DD8-4383-839E-88ECD31C26D2",
                        random = "00008c01-4dd8-4383-839e-88ecd31c26d2",
                        keyboard = "00008c02-4dd8-4383-839e-88ecd31c26d2",
                        rocker = "00008c03-4dd8-4383-839e-88ecd31c26d2",
                        key = "d32979ba57bf92c167570bccb39131dd",
					}
				},
				{
					"00004100-5F44-495E-80C6-D593607CB05A",
					new BleInfo
					{
                        service = "00004100-5F44-495E-80C6-D593607CB05A",
                        random = "00004101-5f44-495e-80c6-d593607cb05a",
                        keyboard = "00004102-5f44-495e-80c6-d593607cb05a",
                        rocker = "00004103-5f44-495e-80c6-d593607cb05a",
                        key = "7d05064c73f47f9b3fae1f3f709d3b01",
					}
				},
				{
					"0000E5C0-4273-4EF9-9007-3ADE5BF95308",
					new BleInfo
					{
                        service = "0000E5C0-4273-4EF9-9007-3ADE5BF95308",
                        random = "0000e5c1-4273-4ef9-9007-3ade5bf95308",
                        keyboard = "0000e5c2-4273-4ef9-9007-3ade5bf95308",
                        rocker = "0000e5c3-4273-4ef9-9007-3ade5bf95308",
                        key = "6efe367fb6a2a89dd99c9646e54b27eb",
					}
				},
				{
					"00002F20-7AA2-43C0-8A1D-776884E35BEC",
					new BleInfo
					{
                        service = "00002F20-7AA2-43C0-8A1D-776884E35BEC",
                        random = "00002f21-7aa2-43c0-8a1d-776884e35bec",
                        keyboard = "00002f22-7aa2-43c0-8a1d-776884e35bec",
                        rocker = "00002f23-7aa2-43c0-8a1d-776884e35bec",
                        key = "e932f36a01ea9c7b7c11ba67b6077aad",
					}
				},
				{
					"00008130-114A-4ED2-8966-CA1151DA7A77",
					new BleInfo
					{
                        service = "00008130-114A-4ED2-8966-CA1151DA7A77",
                        random = "00008131-114a-4ed2-8966-ca1151da7a77",
                        keyboard = "00008132-114a-4ed2-8966-ca1151da7a77",
                        rocker = "00008133-114a-4ed2-8966-ca1151da7a77",
                        key = "1eb2f93bc3f9f7ec11e3a3e1abf774a1",
					}
				},
				{
					"0000CB80-8303-4E06-8654-26E05B373C67",
					new BleInfo
					{
                        service = "0000CB80-8303-4E06-8654-26E05B373C67",
                        random = "0000cb81-8303-4e06-8654-26e05b373c67",
                        keyboard = "0000cb82-8303-4e06-8654-26e05b373c67",
                        rocker = "0000cb83-8303-4e06-8654-26e05b373c67",
                        key = "8aa22787fca3a444157890f3e8fd5f46",
					}
				},
				{
					"0000E3E0-8E6D-4EC1-AB31-EC5F5E8F0494",
					new BleInfo
					{
                        service = "0000E3E0-8E6D-4EC1-AB31-EC5F5E8F0494",
                        random = "0000e3e1-8e6d-4ec1-ab31-ec5f5e8f0494",
                        keyboard = "0000e3e2-8e6d-4ec1-ab31-ec5f5e8f0494",
                        rocker = "0000e3e3-8e6d-4ec1-ab31-ec5f5e8f0494",
                        key = "ef42ac997fc5b069e15bdb1b686c9b42",
					}
				},
				{
					"00006960-E7F1-45DF-8FBC-F47D68736217",
					new BleInfo
					{
                        service = "00006960-E7F1-45DF-8FBC-F47D68736217",
                        random = "00006961-e7f1-45df-8fbc-f47d68736217",
                        keyboard = "00006962-e7f1-45df-8fbc-f47d68736217",
                        rocker = "00006963-e7f1-45df-8fbc-f47d68736217",
                        key = "0211194db0e7dd690b02ca64e09bbeb2",
					}
				},
				{
					"0000E4F0-F512-4459-814A-2B913E3A84BF",
					new BleInfo
					{
                        service = "0000E4F0-F512-4459-814A-2B913E3A84BF",
                        random = "0000e4f1-f512-4459-814a-2b913e3a84bf",
                        keyboard = "0000e4f2-f512-4459-814a-2b913e3a84bf",
                        rocker = "0000e4f3-f512-4459-814a-2b913e3a84bf",
                        key = "e501f4e0e0cbd2b2e984b1429e4c326d",
					}
				},
				{
					"0000E1B0-7F39-424D-851F-896AAD3122E8",
					new BleInfo
					{
                        service = "0000E1B0-7F39-424D-851F-896AAD3122E8",
                        random = "0000e1b1-7f39-424d-851f-896aad3122e8",
                        keyboard = "0000e1b2-7f39-424d-851f-896aad3122e8",
                        rocker = "0000e1b3-7f39-424d-851f-896aad3122e8",
                        key = "dad8a165f82329d774f5ce0f9e7daa65",
					}
				},
				{
					"000004B0-E8AB-4B71-A4AF-1ABF13036956",
					new BleInfo
					{
                        service = "000004B0-E8AB-4B71-A4AF-1ABF13036956",
                        random = "000004b1-e8ab-4b71-a4af-1abf13036956",
                        keyboard = "000004b2-e8ab-4b71-a4af-1abf13036956",
                        rocker = "000004b3-e8ab-4b71-a4af-1abf13036956",
                        key = "d781f7cff855c76c4fb736ac3ee819ef",
					}
				},
				{
					"00005880-3716-4EEB-BA51-EC50EF537EDC",
					new BleInfo
					{
                        service = "00005880-3716-4EEB-BA51-EC50EF537EDC",
                        random = "00005881-3716-4eeb-ba51-ec50ef537edc",
                        keyboard = "00005882-3716-4eeb-ba51-ec50ef537edc",
                        rocker = "00005883-3716-4eeb-ba51-ec50ef537edc",
                        key = "27b3ba0a82c659eefc2103354598b426",
					}
				},
				{
					"00003090-8889-496C-A119-B08F4A4CFDB7",
					new BleInfo
					{
                        service = "00003090-8889-496C-A119-B08F4A4CFDB7",
                        random = "00003091-8889-496c-a119-b08f4a4cfdb7",
                        keyboard = "00003092-8889-496c-a119-b08f4a4cfdb7",
                        rocker = "00003093-8889-496c-a119-b08f4a4cfdb7",
                        key = "62f0a482c74e65e78bccacddd41f56ad",
					}
				},
				{
					"00007F10-6E2D-4CC3-A841-E0462DC46970",
					new BleInfo
					{
                        service = "00007F10-6E2D-4CC3-A841-E0462DC46970",
                        random = "00007f11-6e2d-4cc3-a841-e0462dc46970",
                        keyboard = "00007f12-6e2d-4cc3-a841-e0462dc46970",
                        rocker = "00007f13-6e2d-4cc3-a841-e0462dc46970",
                        key = "9593d03d0bcbc3894c5b0e99dea59a08",
					}
				},
				{
					"00007560-E6F2-4994-AD40-7FFA194C5CB6",
					new BleInfo
					{
                        service = "00007560-E6F2-4994-AD40-7FFA194C5CB6",
                        random = "00007561-e6f2-4994-ad40-7ffa194c5cb6",
                        keyboard = "00007562-e6f2-4994-ad40-7ffa194c5cb6",
                        rocker = "00007563-e6f2-4994-ad40-7ffa194c5cb6",
                        key = "1c8b084c50f38d2f52c04332ee6968a9",
					}
				},
				{
					"000024A0-272E-477A-B346-CCBD655833F8",
					new BleInfo
					{
                        service = "000024A0-272E-477A-B346-CCBD655833F8",
                        random = "000024a1-272e-477a-b346-ccbd655833f8",
                        keyboard = "000024a2-272e-477a-b346-ccbd655833f8",
                        rocker = "000024a3-272e-477a-b346-ccbd655833f8",
                        key = "26fb43eb9b4847505b4632798c74bdf2",
					}
				},
				{
					"0000A7D0-6132-41DF-9514-06A9CA8066F0",
					new BleInfo
					{
                        service = "0000A7D0-6132-41DF-9514-06A9CA8066F0",
                        random = "0000a7d1-6132-41df-9514-06a9ca8066f0",
                        keyboard = "0000a7d2-6132-41df-9514-06a9ca8066f0",
                        rocker = "0000a7d3-6132-41df-9514-06a9ca8066f0",
                        key = "ea02a53efacba13873bba93aa9517400",
					}
				},
				{
					"00006630-5FB7-4F93-9A61-749599F1E7A0",
					new BleInfo
					{
                        service = "00006630-5FB7-4F93-9A61-749599F1E7A0",
                        random = "00006631-5fb7-4f93-9a61-749599f1e7a0",
                        keyboard = "00006632-5fb7-4f93-9a61-749599f1e7a0",
                        rocker = "00006633-5fb7-4f93-9a61-749599f1e7a0",
                        key = "266349c3dad83a327399a20fe84ffc86",
					}
				},
				{
					"0000EBB0-2918-4962-B590-DF91FE6D11D0",
					new BleInfo
					{
                        service = "0000EBB0-2918-4962-B590-DF91FE6D11D0",
                        random = "0000ebb1-2918-4962-b590-df91fe6d11d0",
                        keyboard = "0000ebb2-2918-4962-b590-df91fe6d11d0",
                        rocker = "0000ebb3-2918-4962-b590-df91fe6d11d0",
                        key = "5a6492ea7d6a57aa93e4040408a61b42",
					}
				},
				{
					"00000080-9F71-499C-86E1-5A70EE67651E",
					new BleInfo
					{
                        service = "00000080-9F71-499C-86E1-5A70EE67651E",
                        random = "00000081-9f71-499c-86e1-5a70ee67651e",
                        keyboard = "00000082-9f71-499c-86e1-5a70ee67651e",
                        rocker = "00000083-9f71-499c-86e1-5a70ee67651e",
                        key = "22b9d8c7374f17cdf22102d0a1ed00af",
					}
				},
				{
					"0000B420-38D7-4A33-A0C5-FC3F0E954FF2",
					new BleInfo
					{
                        service = "0000B420-38D7-4A33-A0C5-FC3F0E954FF2",
                        random = "0000b421-38d7-4a33-a0c5-fc3f0e954ff2",
                        keyboard = "0000b422-38d7-4a33-a0c5-fc3f0e954ff2",
                        rocker = "0000b423-38d7-4a33-a0c5-fc3f0e954ff2",
                        key = "c1c50c8a4ee296979ad9dde57450ac2f",
					}
				},
				{
					"00006C20-1129-4003-BE35-6F15D483DD73",
					new BleInfo
					{
                        service = "00006C20-1129-4003-BE35-6F15D483DD73",
                        random = "00006c21-1129-4003-be35-6f15d483dd73",
                        keyboard = "00006c22-1129-4003-be35-6f15d483dd73",
                        rocker = "00006c23-1129-4003-be35-6f15d483dd73",
                        key = "7e3b7dd78037238e59e495150a99cf39",
					}
				},
				{
					"00008D40-2ABA-4820-9192-E78EE54037EA",
					new BleInfo
					{
                        service = "00008D40-2ABA-4820-9192-E78EE54037EA",
                        random = "00008d41-2aba-4820-9192-e78ee54037ea",
                        keyboard = "00008d42-2aba-4820-9192-e78ee54037ea",
                        rocker = "00008d43-2aba-4820-9192-e78ee54037ea",
                        key = "0e49f649a05767c4d327b0f8e612add1",
					}
				},
				{
					"0000B250-DDDA-40E7-A306-9AA1E54414E6",
					new BleInfo
					{
                        service = "0000B250-DDDA-40E7-A306-9AA1E54414E6",
                        random = "0000b251-ddda-40e7-a306-9aa1e54414e6",
                        keyboard = "0000b252-ddda-40e7-a306-9aa1e54414e6",
                        rocker = "0000b253-ddda-40e7-a306-9aa1e54414e6",
                        key = "f4434cc05786230639cc7ba0afdcab8e",
					}
				},
				{
					"00006400-47BC-44BE-88AE-23E653D0ABE0",
					new BleInfo
					{
                        service = "00006400-47BC-44BE-88AE-23E653D0ABE0",
                        random = "00006401-47bc-44be-88ae-23e653d0abe0",
                        keyboard = "00006402-47bc-44be-88ae-23e653d0abe0",
                        rocker = "00006403-47bc-44be-88ae-23e653d0abe0",
                        key = "7598441056253af3f0f1a4a60f1c693c",
					}
				},
				{
					"00001450-1197-45A5-8912-008119BD98B6",
					new BleInfo
					{
                        service = "00001450-1197-45A5-8912-008119BD98B6",
                        random = "00001451-1197-45a5-8912-008119bd98b6",
                        keyboard = "00001452-1197-45a5-8912-008119bd98b6",
                        rocker = "00001453-1197-45a5-8912-008119bd98b6",
                        key = "567ac7edada50a815e92fac0fb30b371",
					}
				},
				{
					"00006CC0-A0B7-4EE0-9ECD-97EDE4B89E79",
					new BleInfo
					{
                        service = "00006CC0-A0B7-4EE0-9ECD-97EDE4B89E79",
                        random = "00006cc1-a0b7-4ee0-9ecd-97ede4b89e79",
                        keyboard = "00006cc2-a0b7-4ee0-9ecd-97ede4b89e79",
                        rocker = "00006cc3-a0b7-4ee0-9ecd-97ede4b89e79",
                        key = "a6b62cab69d81d02e7677f441e184ab2",
					}
				},
				{
					"0000CE20-D171-4E80-BD8D-0ACF06C3B010",
					new BleInfo
					{
                        service = "0000CE20-D171-4E80-BD8D-0ACF06C3B010",
                        random = "0000ce21-d171-4e80-bd8d-0acf06c3b010",
                        keyboard = "0000ce22-d171-4e80-bd8d-0acf06c3b010",
                        rocker = "0000ce23-d171-4e80-bd8d-0acf06c3b010",
                        key = "a60fc1cef9f62abdc67fd55ec43ee11b",
					}
				},
				{
					"0000FA50-1F92-4AC9-936A-1B96F12096B6",
					new BleInfo
					{
                        service = "0000FA50-1F92-4AC9-936A-1B96F12096B6",
                        random = "0000fa51-1f92-4ac9-936a-1b96f12096b6",
                        keyboard = "0000fa52-1f92-4ac9-936a-1b96f12096b6",
                        rocker = "0000fa53-1f92-4ac9-936a-1b96f12096b6",
                        key = "c04f50dc123b2599b0d070c46d38c231",
					}
				},
                {
                    "00001D60-7904-4D48-907A-C02807106AB9",
                    new BleInfo
                    {
                        service = "00001D60-7904-4D48-907A-C02807106AB9",
                        random = "00001d61-7904-4d48-907a-c02807106ab9",
                        keyboard = "00001d62-7904-4d48-907a-c02807106ab9",
                        rocker = "00001d63-7904-4d48-907a-c02807106ab9",
                        key = "6d1abcb9fb99f77536137edfc465f66e",
                    }
                },
				{
					"0000D070-3FB2-48D2-B0F0-0B109C13EF79",
					new BleInfo
					{
                        service = "0000D070-3FB2-48D2-B0F0-0B109C13EF79",
                        random = "0000d071-3fb2-48d2-b0f0-0b109c13ef79",
                        keyboard = "0000d072-3fb2-48d2-b0f0-0b109c13ef79",
                        rocker = "0000d073-3fb2-48d2-b0f0-0b109c13ef79",
                        key = "eb8a71d3ae8a11a37c6cd36e79d9e735",
					}
				},
				{
					"00003160-A18F-4C31-8FE9-2BFEDD6D4305",
					new BleInfo
					{
                        service = "00003160-A18F-4C31-8FE9-2BFEDD6D4305",
                        random = "00003161-a18f-4c31-8fe9-2bfedd6d4305",
                        keyboard = "00003162-a18f-4c31-8fe9-2bfedd6d4305",
                        rocker = "00003163-a18f-4c31-8fe9-2bfedd6d4305",
                        key = "1db40709e670429be4874e5cf487f02c",
					}
				},
				{
					"0000C3A0-C0AF-4940-AE05-391997C2C733",
					new BleInfo
					{
                        service = "0000C3A0-C0AF-4940-AE05-391997C2C733",
                        random = "0000c3a1-c0af-4940-ae05-391997c2c733",
                        keyboard = "0000c3a2-c0af-4940-ae05-391997c2c733",
                        rocker = "0000c3a3-c0af-4940-ae05-391997c2c733",
                        key = "c4f812ccb0ab8e2f19ce780a58fb109f",
					}
				},
				{
					"0000B800-947F-4FA0-BF36-C60EDE2D7A1E",
					new BleInfo
					{
                        service = "0000B800-947F-4FA0-BF36-C60EDE2D7A1E",
                        random = "0000b801-947f-4fa0-bf36-c60ede2d7a1e",
                        keyboard = "0000b802-947f-4fa0-bf36-c60ede2d7a1e",
                        rocker = "0000b803-947f-4fa0-bf36-c60ede2d7a1e",
                        key = "3ccce31ced395956364ebd483d3f7fff",
					}
				},
				{
					"0000AD50-968B-4ECC-A0D8-6AD09D11B737",
					new BleInfo
					{
                        service = "0000AD50-968B-4ECC-A0D8-6AD09D11B737",
                        random = "0000ad51-968b-4ecc-a0d8-6ad09d11b737",
                        keyboard = "0000ad52-968b-4ecc-a0d8-6ad09d11b737",
                        rocker = "0000ad53-968b-4ecc-a0d8-6ad09d11b737",
                        key = "11ab49681d300f91ead3e0c70cd8efeb",
					}
				},
				{
					"000027E0-CC33-422F-B225-8F818B0717A2",
					new BleInfo
					{
                        service = "000027E0-CC33-422F-B225-8F818B0717A2",
                        random = "000027e1-cc33-422f-b225-8f818b0717a2",
                        keyboard = "000027e2-cc33-422f-b225-8f818b0717a2",
                        rocker = "000027e3-cc33-422f-b225-8f818b0717a2",
                        key = "84026326196f1fb3b89ce58c754c7d07",
					}
				},
				{
					"00005580-3259-4D38-B720-3F53D0A0A08B",
					new BleInfo
					{
                        service = "00005580-3259-4D38-B720-3F53D0A0A08B",
                        random = "00005581-3259-4d38-b720-3f53d0a0a08b",
                        keyboard = "00005582-3259-4d38-b720-3f53d0a0a08b",
                        rocker = "00005583-3259-4d38-b720-3f53d0a0a08b",
                        key = "61f2704bc55432b6438c632b67e3a03d",
					}
				},
				{
					"00003780-8F09-46C5-85AA-61519536345A",
					new BleInfo
					{
                        service = "00003780-8F09-46C5-85AA-61519536345A",
                        random = "00003781-8f09-46c5-85aa-61519536345a",
                        keyboard = "00003782-8f09-46c5-85aa-61519536345a",
                        rocker = "00003783-8f09-46c5-85aa-61519536345a",
                        key = "bbdafa1bcc7af29b7a6a59ac807622cc",
					}
				},
				{
					"000005C0-1963-4FAB-883A-B43E82732F4F",
					new BleInfo
					{
                        service = "000005C0-1963-4FAB-883A-B43E82732F4F",
                        random = "000005c1-1963-4fab-883a-b43e82732f4f",
                        keyboard = "000005c2-1963-4fab-883a-b43e82732f4f",
                        rocker = "000005c3-1963-4fab-883a-b43e82732f4f",
                        key = "d0bfc316f1b80f1ba82cb5727eb1fbba",
					}
				},
				{
					"0000F820-D257-4DB5-A7B8-F3CD15929F6A",
					new BleInfo
					{
                        service = "0000F820-D257-4DB5-A7B8-F3CD15929F6A",
                        random = "0000f821-d257-4db5-a7b8-f3cd15929f6a",
                        keyboard = "0000f822-d257-4db5-a7b8-f3cd15929f6a",
                        rocker = "0000f823-d257-4db5-a7b8-f3cd15929f6a",
                        key = "569e40db301cd92dfc17568402593054",
					}
				},
				{
					"00007810-120A-451B-8CA1-F5221AE9F2A9",
					new BleInfo
					{
                        service = "00007810-120A-451B-8CA1-F5221AE9F2A9",
                        random = "00007811-120a-451b-8ca1-f5221ae9f2a9",
                        keyboard = "00007812-120a-451b-8ca1-f5221ae9f2a9",
                        rocker = "00007813-120a-451b-8ca1-f5221ae9f2a9",
                        key = "5266efe8a025f81fe2f651c164e4e908",
					}
				},
				{
					"0000B820-B1A9-4C37-A984-19BEC2A7F217",
					new BleInfo
					{
                        service = "0000B820-B1A9-4C37-A984-19BEC2A7F217",
                        random = "0000b821-b1a9-4c37-a984-19bec2a7f217",
                        keyboard = "0000b822-b1a9-4c37-a984-19bec2a7f217",
                        rocker = "0000b823-b1a9-4c37-a984-19bec2a7f217",
                        key = "5bea759d496d34eb8090ff16fafb6e75",
					}
				},
				{
					"0000A710-ACB4-43CF-B80C-845617BF997D",
					new BleInfo
					{
                        service = "0000A710-ACB4-43CF-B80C-845617BF997D",
                        random = "0000a711-acb4-43cf-b80c-845617bf997d",
                        keyboard = "0000a712-acb4-43cf-b80c-845617bf997d",
                        rocker = "0000a713-acb4-43cf-b80c-845617bf997d",
                        key = "d383c90899b3102c039950466d3c2112",
					}
				},
				{
					"00009860-F20D-47D9-979C-EDA0E57AC19F",
					new BleInfo
					{
                        service = "00009860-F20D-47D9-979C-EDA0E57AC19F",
                        random = "00009861-f20d-47d9-979c-eda0e57ac19f",
                        keyboard = "00009862-f20d-47d9-979c-eda0e57ac19f",
                        rocker = "00009863-f20d-47d9-979c-eda0e57ac19f",
                        key = "f0cb056cd2b182927ef25f2df1b1bebd",
					}
				},
				{
					"00007000-C383-44C3-BD34-E75CD3DA1583",
					new BleInfo
					{
                        service = "00007000-C383-44C3-BD34-E75CD3DA1583",
                        random = "00007001-c383-44c3-bd34-e75cd3da1583",
                        keyboard = "00007002-c383-44c3-bd34-e75cd3da1583",
                        rocker = "00007003-c383-44c3-bd34-e75cd3da1583",
                        key = "f23a1b05d1efc6f8cec00e8bb7902f10",
					}
				},
				{
					"00009E60-C517-47FF-936A-C7DF026D6682",
					new BleInfo
					{
                        service = "00009E60-C517-47FF-936A-C7DF026D6682",
                        random = "00009e61-c517-47ff-936a-c7df026d6682",
                        keyboard = "00009e62-c517-47ff-936a-c7df026d6682",
                        rocker = "00009e63-c517-47ff-936a-c7df026d6682",
                        key = "4ec0e61081e15dd3a1c05075e86151a6",
					}
				},
				{
					"00006FB0-328E-436C-8CE7-61C443C48B8A",
					new BleInfo
					{
                        service = "00006FB0-328E-436C-8CE7-61C443C48B8A",
                        random = "00006fb1-328e-436c-8ce7-61c443c48b8a",
                        keyboard = "00006fb2-328e-436c-8ce7-61c443c48b8a",
                        rocker = "00006fb3-328e-436c-8ce7-61c443c48b8a",
                        key = "4b9a90e38db55063f7ef173bf125949f",
					}
				},
				{
					"0000C190-FB5E-4EEB-A2E5-9FE9C316ACC7",
					new BleInfo
					{
                        service = "0000C190-FB5E-4EEB-A2E5-9FE9C316ACC7",
                        random = "0000c191-fb5e-4eeb-a2e5-9fe9c316acc7",
                        keyboard = "0000c192-fb5e-4eeb-a2e5-9fe9c316acc7",
                        rocker = "0000c193-fb5e-4eeb-a2e5-9fe9c316acc7",
                        key = "caeee85183ff2a82b5f38fa01653efce",
					}
				},
				{
					"000051E0-DCF2-4DC5-8DFB-58EF85100DAE",
					new BleInfo
					{
                        service = "000051E0-DCF2-4DC5-8DFB-58EF85100DAE",
                        random = "000051e1-dcf2-4dc5-8dfb-58ef85100dae",
                        keyboard = "000051e2-dcf2-4dc5-8dfb-58ef85100dae",
                        rocker = "000051e3-dcf2-4dc5-8dfb-58ef85100dae",
                        key = "96793aeec2126792c805f51304fe63e9",
					}
				},
				{
					"00003580-9088-4477-9D55-5D921400F43B",
					new BleInfo
					{
                        service = "00003580-9088-4477-9D55-5D921400F43B",
                        random = "00003581-9088-4477-9d55-5d921400f43b",
                        keyboard = "00003582-9088-4477-9d55-5d921400f43b",
                        rocker = "00003583-9088-4477-9d55-5d921400f43b",
                        key = "aae09d7f9d707d394e80bc6d39ced89f",
					}
				},
				{
					"0000E310-D6AB-4984-87C4-759592AF3D7D",
					new BleInfo
					{
                        service = "0000E310-D6AB-4984-87C4-759592AF3D7D",
                        random = "0000e311-d6ab-4984-87c4-759592af3d7d",
                        keyboard = "0000e312-d6ab-4984-87c4-759592af3d7d",
                        rocker = "0000e313-d6ab-4984-87c4-759592af3d7d",
                        key = "66917b9a75b74045ac810c12bd39de78",
					}
				},
				{
					"00003F50-E998-443B-8582-EFEE1F67CED4",
					new BleInfo
					{
                        service = "00003F50-E998-443B-8582-EFEE1F67CED4",
                        random = "00003f51-e998-443b-8582-efee1f67ced4",
                        keyboard = "00003f52-e998-443b-8582-efee1f67ced4",
                        rocker = "00003f53-e998-443b-8582-efee1f67ced4",
                        key = "74b0278efeb6b53d24be534c87168f8f",
					}
				},
				{
					"0000B010-E197-43A2-9E1A-20E0A4477875",
					new BleInfo
					{
                        service = "0000B010-E197-43A2-9E1A-20E0A4477875",
                        random = "0000b011-e197-43a2-9e1a-20e0a4477875",
                        keyboard = "0000b012-e197-43a2-9e1a-20e0a4477875",
                        rocker = "0000b013-e197-43a2-9e1a-20e0a4477875",
                        key = "30c4bd28d61529d2119ba3fc5eda3721",
					}
				},
				{
					"00000270-3ECD-4BD6-90E3-5C87946BC9AE",
					new BleInfo
					{
                        service = "00000270-3ECD-4BD6-90E3-5C87946BC9AE",
                        random = "00000271-3ecd-4bd6-90e3-5c87946bc9ae",
                        keyboard = "00000272-3ecd-4bd6-90e3-5c87946bc9ae",
                        rocker = "00000273-3ecd-4bd6-90e3-5c87946bc9ae",
                        key = "af24f2fa2cd27f6b37501ff29e78c973",
					}
				},
				{
					"0000E2B0-B7CA-442B-B77B-95D570F35EBF",
					new BleInfo
					{
                        service = "0000E2B0-B7CA-442B-B77B-95D570F35EBF",
                        random = "0000e2b1-b7ca-442b-b77b-95d570f35ebf",
                        keyboard = "0000e2b2-b7ca-442b-b77b-95d570f35ebf",
                        rocker = "0000e2b3-b7ca-442b-b77b-95d570f35ebf",
                        key = "3e03814bf1156e977044c125ddcc5826",
					}
				},
				{
					"000044C0-369D-4C1F-A230-F1E2ED78F330",
					new BleInfo
					{
                        service = "000044C0-369D-4C1F-A230-F1E2ED78F330",
                        random = "000044c1-369d-4c1f-a230-f1e2ed78f330",
                        keyboard = "000044c2-369d-4c1f-a230-f1e2ed78f330",
                        rocker = "000044c3-369d-4c1f-a230-f1e2ed78f330",
                        key = "ab5af60f26bca3b981f8d40f01b7e76e",
					}
				},
				{
					"00009C70-EC93-4D10-AD2B-F3C8CF653D86",
					new BleInfo
					{
                        service = "00009C70-EC93-4D10-AD2B-F3C8CF653D86",
                        random = "00009c71-ec93-4d10-ad2b-f3c8cf653d86",
                        keyboard = "00009c72-ec93-4d10-ad2b-f3c8cf653d86",
                        rocker = "00009c73-ec93-4d10-ad2b-f3c8cf653d86",
                        key = "3424f8be87871d7a6bd40b83804a23fe",
					}
				},
				{
					"00003F40-DAC0-40AD-ACA7-AF41BDB244E1",
					new BleInfo
					{
                        service = "00003F40-DAC0-40AD-ACA7-AF41BDB244E1",
                        random = "00003f41-dac0-40ad-aca7-af41bdb244e1",
                        keyboard = "00003f42-dac0-40ad-aca7-af41bdb244e1",
                        rocker = "00003f43-dac0-40ad-aca7-af41bdb244e1",
                        key = "687dc92c4209f75d71571d35d54dde07",
					}
				},
				{
					"00009600-BF11-4190-A60D-00D1F66E89E6",
					new BleInfo
					{
                        service = "00009600-BF11-4190-A60D-00D1F66E89E6",
                        random = "00009601-bf11-4190-a60d-00d1f66e89e6",
                        keyboard = "00009602-bf11-4190-a60d-00d1f66e89e6",
                        rocker = "00009603-bf11-4190-a60d-00d1f66e89e6",
                        key = "3bd342e2c2e3bed98308cad1c162de8a",
					}
				},
				{
					"00003E00-9F33-4C88-9B56-08C46E5C113B",
					new BleInfo
					{
                        service = "00003E00-9F33-4C88-9B56-08C46E5C113B",
                        random = "00003e01-9f33-4c88-9b56-08c46e5c113b",
                        keyboard = "00003e02-9f33-4c88-9b56-08c46e5c113b",
                        rocker = "00003e03-9f33-4c88-9b56-08c46e5c113b",
                        key = "7b1a5cc9a270dd6d25beb28a39169c9d",
					}
				},
				{
					"00009A50-560A-42A3-AB2D-5D1EA01E26BF",
					new BleInfo
					{
                        service = "00009A50-560A-42A3-AB2D-5D1EA01E26BF",
                        random = "00009a51-560a-42a3-ab2d-5d1ea01e26bf",
                        keyboard = "00009a52-560a-42a3-ab2d-5d1ea01e26bf",
                        rocker = "00009a53-560a-42a3-ab2d-5d1ea01e26bf",
                        key = "313edd88e168afd3881ee6e40746d718",
					}
				},
				{
					"0000CD50-3A27-4751-A759-F1646838CA31",
					new BleInfo
					{
                        service = "0000CD50-3A27-4751-A759-F1646838CA31",
                        random = "0000cd51-3a27-4751-a759-f1646838ca31",
                        keyboard = "0000cd52-3a27-4751-a759-f1646838ca31",
                        rocker = "0000cd53-3a27-4751-a759-f1646838ca31",
                        key = "ea651a411082005b0968beb7b3352a48",
					}
				},
				{
					"0000BFB0-CBEC-4F3D-9E66-CB77CB2FCD15",
					new BleInfo
					{
                        service = "0000BFB0-CBEC-4F3D-9E66-CB77CB2FCD15",
                        random = "0000bfb1-cbec-4f3d-9e66-cb77cb2fcd15",
                        keyboard = "0000bfb2-cbec-4f3d-9e66-cb77cb2fcd15",
                        rocker = "0000bfb3-cbec-4f3d-9e66-cb77cb2fcd15",
                        key = "942e30048503586a10083e0c3e802a9f",
					}
				},
				{
					"0000E770-ADF4-4A6A-82F5-D9FA14712236",
					new BleInfo
					{
                        service = "0000E770-ADF4-4A6A-82F5-D9FA14712236",
                        random = "0000e771-adf4-4a6a-82f5-d9fa14712236",
                        keyboard = "0000e772-adf4-4a6a-82f5-d9fa14712236",
                        rocker = "0000e773-adf4-4a6a-82f5-d9fa14712236",
                        key = "e32c2e904bc5e50305581b0396a2863f",
					}
				},
				{
					"00008440-AB6B-4144-ACFA-F32116F5D0EB",
					new BleInfo
					{
                        service = "00008440-AB6B-4144-ACFA-F32116F5D0EB",
                        random = "00008441-ab6b-4144-acfa-f32116f5d0eb",
                        keyboard = "00008442-ab6b-4144-acfa-f32116f5d0eb",
                        rocker = "00008443-ab6b-4144-acfa-f32116f5d0eb",
                        key = "e50ca42e3541359dd868bc6e29427407",
					}
				},
				{
					"0000C040-660A-4EC4-9A07-F19B5F01238F",
					new BleInfo
					{
                        service = "0000C040-660A-4EC4-9A07-F19B5F01238F",
                        random = "0000c041-660a-4ec4-9a07-f19b5f01238f",
                        keyboard = "0000c042-660a-4ec4-9a07-f19b5f01238f",
                        rocker = "0000c043-660a-4ec4-9a07-f19b5f01238f",
                        key = "da1d05fde9dba320c12c06108f1e67a7",
					}
				},
				{
					"00000370-0A9F-419B-AC8A-D9AEA410E5AD",
					new BleInfo
					{
                        service = "00000370-0A9F-419B-AC8A-D9AEA410E5AD",
                        random = "00000371-0a9f-419b-ac8a-d9aea410e5ad",
                        keyboard = "00000372-0a9f-419b-ac8a-d9aea410e5ad",
                        rocker = "00000373-0a9f-419b-ac8a-d9aea410e5ad",
                        key = "ea340c843231ff5128b5751aa9a44709",
					}
				},
				{
					"0000B210-5FFD-4844-A860-162530F29420",
					new BleInfo
					{
                        service = "0000B210-5FFD-4844-A860-162530F29420",
                        random = "0000b211-5ffd-4844-a860-162530f29420",
                        keyboard = "0000b212-5ffd-4844-a860-162530f29420",
                        rocker = "0000b213-5ffd-4844-a860-162530f29420",
                        key = "46683a6f42cef646ccaad329d5bdeea7",
					}
				},
				{
					"0000F6C0-0E97-41EB-A81E-12F6CA74474A",
					new BleInfo
					{
                        service = "0000F6C0-0E97-41EB-A81E-12F6CA74474A",
                        random = "0000f6c1-0e97-41eb-a81e-12f6ca74474a",
                        keyboard = "0000f6c2-0e97-41eb-a81e-12f6ca74474a",
                        rocker = "0000f6c3-0e97-41eb-a81e-12f6ca74474a",
                        key = "6fa8a43510c7cb3eb89e9664b5b0c71c",
					}
				},
				{
					"000015C0-573B-421D-879E-0DCAB6584DE3",
					new BleInfo
					{
                        service = "000015C0-573B-421D-879E-0DCAB6584DE3",
                        random = "000015c1-573b-421d-879e-0dcab6584de3",
                        keyboard = "000015c2-573b-421d-879e-0dcab6584de3",
                        rocker = "000015c3-573b-421d-879e-0dcab6584de3",
                        key = "78f7138e9b17977aae8f33d7de148c06",
					}
				},
				{
					"0000C050-D245-41CC-95D7-E69FCC6ABF4B",
					new BleInfo
					{
                        service = "0000C050-D245-41CC-95D7-E69FCC6ABF4B",
                        random = "0000c051-d245-41cc-95d7-e69fcc6abf4b",
                        keyboard = "0000c052-d245-41cc-95d7-e69fcc6abf4b",
                        rocker = "0000c053-d245-41cc-95d7-e69fcc6abf4b",
                        key = "2ec1f68a613ace4ba234afd0ed0ac62c",
					}
				},
				{
					"00008100-B3E1-49BC-A1C4-31C48A16B132",
					new BleInfo
					{
                        service = "00008100-B3E1-49BC-A1C4-31C48A16B132",
                        random = "00008101-b3e1-49bc-a1c4-31c48a16b132",
                        keyboard = "00008102-b3e1-49bc-a1c4-31c48a16b132",
                        rocker = "00008103-b3e1-49bc-a1c4-31c48a16b132",
                        key = "dc65a0b11185c9c5bc4046532685d524",
					}
				},
				{
					"0000DB00-22E5-4217-8B78-B7919A30241B",
					new BleInfo
					{
                        service = "0000DB00-22E5-4217-8B78-B7919A30241B",
                        random = "0000db01-22e5-4217-8b78-b7919a30241b",
                        keyboard = "0000db02-22e5-4217-8b78-b7919a30241b",
                        rocker = "0000db03-22e5-4217-8b78-b7919a30241b",
                        key = "cf6586e28c8c53eda1139883459f5672",
					}
				},
				{
					"00003F10-1F15-4CCE-B1B4-8962C95E69BC",
					new BleInfo
					{
                        service = "00003F10-1F15-4CCE-B1B4-8962C95E69BC",
                        random = "00003f11-1f15-4cce-b1b4-8962c95e69bc",
                        keyboard = "00003f12-1f15-4cce-b1b4-8962c95e69bc",
                        rocker = "00003f13-1f15-4cce-b1b4-8962c95e69bc",
                        key = "95a728a57b6cc9e3604c137da01632c5",
					}
				},
				{
					"00005A20-4D01-4D7C-A118-D5186E0DF044",
					new BleInfo
					{
                        service = "00005A20-4D01-4D7C-A118-D5186E0DF044",
                        random = "00005a21-4d01-4d7c-a118-d5186e0df044",
                        keyboard = "00005a22-4d01-4d7c-a118-d5186e0df044",
                        rocker = "00005a23-4d01-4d7c-a118-d5186e0df044",
                        key = "024206fbc2b806136c2d8d96ab0e0272",
					}
				},
				{
					"0000DB90-36CA-43EC-A584-7D2EDA924B4F",
					new BleInfo
					{
                        service = "0000DB90-36CA-43EC-A584-7D2EDA924B4F",
                        random = "0000db91-36ca-43ec-a584-7d2eda924b4f",
                        keyboard = "0000db92-36ca-43ec-a584-7d2eda924b4f",
                        rocker = "0000db93-36ca-43ec-a584-7d2eda924b4f",
                        key = "7c9ea65c2b90a9f4bbbbf5c9ff3769f9",
					}
				},
			};
        }

        // Added in both modes, so with justHongQi set this is the only known service. It turns on
        // reversePress and battery-based rocker scaling. Dictionary.Add throws on a duplicate key,
        // so this UUID must not also appear in the table above.
        mBleInfos.Add(
            "0000FFD0-BB29-456D-989D-C44D07F6F6A6",
            new BleInfo
            {
                service = "0000ffd0-bb29-456d-989d-c44d07f6f6a6",
                random = "0000ffd1-bb29-456d-989d-c44d07f6f6a6",
                keyboard = "0000ffd2-bb29-456d-989d-c44d07f6f6a6",
                rocker = "0000ffd3-bb29-456d-989d-c44d07f6f6a6",
                key = "admin",
                reversePress = true,
                reverseUpdown = false,
                buildrockerBybattery = true
            }
        );

        // Keys must equal the command strings the native side sends, since handleArGunMsg matches
        // them exactly, case included. Awake must run only once per instance, because a second Add
        // of the same key throws.
        handlers.Add("OnCreate", handleOnCreate);
        handlers.Add("OnKeyboard", handleOnKeyboard);
        handlers.Add("OnNewDevice", handleOnNewDevice);
        handlers.Add("OnConnectState", handleOnConnectState);
        handlers.Add("OnDisconnectState", handleOnDisconnectState);
        handlers.Add("OnCleanArGuns", handleOnCleanArGuns);
        handlers.Add("OnRockerChange", handleOnRockerChange);
        handlers.Add("OnBatteryChange", handleOnBatteryChange);
    }

    /// <summary>
    /// Entry point for messages from the native layer. The JSON is parsed once as a bare
    /// JsonCommand to read command, and the chosen handler parses the same string again into its
    /// own type, so every message must be a flat object carrying command alongside its payload
    /// fields. Unknown commands are logged and dropped.
    /// </summary>
    public void handleArGunMsg(string msg)
    {
        Debug.Log("argun: " + (msg != null ? msg : "<null>"));
        JsonCommand command =
            UnityEngine.JsonUtility.FromJson<JsonCommand>(msg);
        if (command != null)
        {
            Debug.Log("argun" + command.command);
            if (handlers.ContainsKey(command.command))
            {
                handlers[command.command].Invoke(msg);
            }
            else
            {
                Debug.LogError("argun: unkown json command");
            }
        }
    }

    /// <summary>
    /// Outbound connect request; random carries the nonce that later key packets from this device
    /// must echo in bytes 4 to 7.
    /// </summary>
    [System.Serializable]
    private class ConnectDevice : JsonCommand
    {
        public int DeviceID;
        public int random;
    }

    [System.Serializable]
    private class DisconnectDevice : JsonCommand
    {
        public int DeviceID;
    }
    /// <summary>
    /// Outbound vibration request; vibration overwrites both default values before sending.
    /// </summary>
    [System.Serializable]
    private class VibrationCommand : JsonCommand
    {
        public int DeviceID = -1;
        public int power = 1;
    }

    /// <summary>
    /// clearGuns, startSearch and stopSearch each send only a command name with no payload fields.
    /// </summary>
    public void clearGuns()
    {
        JsonCommand cmd = new JsonCommand();
        cmd.command = "cleanArGuns";
        unity2argun(UnityEngine.JsonUtility.ToJson(cmd));
    }
    public void startSearch()
    {
        JsonCommand cmd = new JsonCommand();
        cmd.command = "startSearch";
        unity2argun(UnityEngine.JsonUtility.ToJson(cmd));
    }

    public void stopSearch()
    {
        JsonCommand cmd = new JsonCommand();
        cmd.command = "stopSearch";
        unity2argun(UnityEngine.JsonUtility.ToJson(cmd));
    }

    /// <summary>
    /// Starts a connection with a fresh 4-byte nonce from the cryptographic random generator. It is
    /// stored in randoms before the request is sent, so it is already in place when the native side
    /// answers with OnConnectState. Calling this again for the same id replaces the nonce; an
    /// existing connection takes the new value only on its next connect report.
    /// </summary>
    public void connectDevice(int did)
    {
        ConnectDevice cmd = new ConnectDevice();
        cmd.command = "connectDevice";
        cmd.DeviceID = did;
        byte[] randomBytes = new byte[4];
        using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
        {
            rng.GetBytes(randomBytes);
        }
        cmd.random = randoms[did] = System.BitConverter.ToInt32(randomBytes, 0);
        unity2argun(UnityEngine.JsonUtility.ToJson(cmd));
    }

    public void disconnectDevice(int did)
    {
        DisconnectDevice cmd = new DisconnectDevice();
        cmd.command = "disconnectDevice";
        cmd.DeviceID = did;
        unity2argun(UnityEngine.JsonUtility.ToJson(cmd));
    }

    public void vibration(int id, float power)
    {
        VibrationCommand cmd = new VibrationCommand();
        cmd.command = "vibration";
        cmd.DeviceID = id;
        // power is scaled by 1000 and truncated toward zero: 0.75 becomes 750 and 0.0004 becomes
        // 0.
        cmd.power = (int)(1000 * power);
        unity2argun(UnityEngine.JsonUtility.ToJson(cmd));
    }

    /// <summary>
    /// Discovery callbacks, driven by handleOnNewDevice and handleOnCleanArGuns.
    /// </summary>
    public interface ISearch
    {
        void OnNewGun(ArGunInfo gun);
        void OnCleanGuns();
    }

    /// <summary>
    /// Per-connection callbacks. OnRockerChange receives values in 0..1 after the scaling in
    /// notifyRockerChange, and OnKeyPress receives the key number derived from the packet's event
    /// id.
    /// </summary>
    public interface IConnect
    {
        void OnConnectState(int id, bool is_succ, bool hasVibration, string license);
        void OnDisconnectState(int id, bool is_succ);
        void OnKeyPress(bool press, int value);
        void OnRockerChange(uint rid, float value);
        void OnBatteryChange(int value);
    }

    /// <summary>
    /// Service and characteristic UUIDs sent to the native side in init. BleInfo values are added
    /// to a list of this type, so BleInfo must convert to it.
    /// </summary>
    [System.Serializable]
    public class ConnectArgs
    {
        public string service;
        public string random;
        public string keyboard;
        public string rocker;
    }

    [System.Serializable]
    private class InitCommand : JsonCommand
    {
        public ConnectArgs[] ConnectArgs;
    }
    /// <summary>
    /// Sends every known service layout to the native side in one init command; mBleInfos must
    /// already be built, which Awake ensures before Start calls this. The array follows the
    /// dictionary's enumeration order.
    /// </summary>
    public void init()
    {
        List<ConnectArgs> ret = new List<ConnectArgs>();
        foreach (BleInfo info in mBleInfos.Values)
        {
            ret.Add(info);
        }
        InitCommand icmd = new InitCommand();
        icmd.command = "init";
        icmd.ConnectArgs = ret.ToArray();
        unity2argun(UnityEngine.JsonUtility.ToJson(icmd));
    }

    /// <summary>
    /// Binds the static Java manager class that unity2argun calls into.
    /// </summary>
    public bool initNative()
    {
        argun = new AndroidJavaClass("com.bluetooth.argun.ArGunManager");
        return argun != null;
    }

    /// <summary>
    /// When this object is finalized, the thread running the finalizer is detached from the Java
    /// VM.
    /// </summary>
    ~ArGun()
    {
        AndroidJNI.DetachCurrentThread();
    }
    /// <summary>
    /// The only outbound path: passes the JSON string to the Java manager's static unity2argun
    /// method, and does nothing before initNative has run.
    /// </summary>
    private void unity2argun(string msg)
    {
        if (argun != null)
        {
            argun.CallStatic("unity2argun", msg);
        }
    }
}
