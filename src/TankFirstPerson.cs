/*
 * Moves the local player's tank on every physics step using the gun roll axes that TankGameBase
 * publishes in BlueGunRoll. The x axis pushes the tank along its local back direction and the y
 * axis turns it about its own up axis. Speed is the first player config row's Speed plus the bonus
 * held in TankModel, read again on each step. Moving also sets the Animator's TankState to 1 or 0
 * and restarts the move sound whenever it has finished. The play helpers each send a one-shot clip
 * through their own AudioSource, and only when sound effects are switched on.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TankFirstPerson : NetworkBehaviour
{
    /// <summary>
    /// Start overwrites this with the first config row's Speed, so 1 only applies before Start
    /// runs.
    /// </summary>
    private float moveSpeed = 1f;
    /// <summary>
    /// Euler degrees per physics step for each unit of the y axis, because Rotate takes angles.
    /// </summary>
    private float rotateSpeed = 1f;

    /// <summary>
    /// Rebuilt on each FixedUpdate, so a change to the speed bonus takes effect on the next step.
    /// </summary>
    private float currSpeed;

    private Animator anim;
	private Vector3 dir;
    private TankHealth playerHealth;
	
	/// <summary>
	/// These keep their last values when no game instance exists, so the tank keeps doing what it
	/// last did.
	/// </summary>
	private float horizontal;
	private float vertical;

    public AudioSource MoveAudio;
    public AudioSource HorAudio;
    public AudioSource VerAudio;


    void Start ()
	{
	    anim = GetComponentInChildren<Animator>();
	    playerHealth = GetComponent<TankHealth>();

		dir = Vector3.zero;

        // Needs the player table to hold at least one row.
        var playerData = MonoSingleton<ConfigManager>.Instance.TankPlayerTable.Datas[0];
        moveSpeed = playerData.Speed;
	}

	void FixedUpdate ()
	{
        // Remote copies and dead tanks skip all input, animation and sound handling below.
        if (isLocalPlayer == false || playerHealth.IsDie) return;


		if (MonoSingleton<TankGameBase>.Instance)
		{
			horizontal = MonoSingleton<TankGameBase>.Instance.BlueGunRoll.x;
			vertical = MonoSingleton<TankGameBase>.Instance.BlueGunRoll.y;
		}

		// The local back axis in world space. A positive x axis value therefore drives the tank
		// backward relative to its forward.
		dir = transform.TransformDirection(Vector3.back).normalized;

        //加速宝箱
        currSpeed = moveSpeed + Singleton<TankModel>.Instance.PlayerAddSpd;

		

		// Only the driving axis switches the animation and move sound, so turning in place keeps
		// TankState at 0.
		if (horizontal != 0)
		{
			anim.SetInteger("TankState", 1);
            if (MoveAudio.isPlaying == false)
            {
                PlayMove("Tank_move", 1);
            }
		}
		else
		{
			anim.SetInteger("TankState", 0);
            MoveAudio.Stop();
		}
		
		// No Time.deltaTime is used, so the distance is per physics step. For example, x 0.5 with
		// currSpeed 2 moves 1 unit per step.
		transform.Translate(dir * horizontal * currSpeed, Space.World);
		transform.Rotate(new Vector3(0, vertical * rotateSpeed, 0), Space.Self);
	}

    /// <summary>
    /// Plays the adjust sound while |xAxis| is 0.8 or less, 0 included, and stops it above that.
    /// For example, 0.5 starts it if it is idle and 0.9 stops it.
    /// </summary>
    public void CheckHorizontialAudio(float xAxis)
    {
        if (Mathf.Abs(xAxis) <= 0.8f)
        {
            if (!HorAudio.isPlaying)
            {
                PlayHor("Tank_horizontal_adjust", 1);
            }
        }
        else
        {
            HorAudio.Stop();
        }
    }

    /// <summary>
    /// Returns the clip it played, or null when sound effects are off or the clip fails to load.
    /// PlayOneShot overlaps repeated calls, so callers check isPlaying first.
    /// </summary>
    public AudioClip PlayMove(string strName, float fVolume = 1.0f)
    {
        // 音效未打开，不播放
        if (!SoundManager.Instance.bTurnOnSoundEffect)
            return null;

        // 载入音频资源
        AudioClip Clip = SoundManager.Instance.LoadAudioEftRes(strName);
        if (Clip == null)
            return null;

        // 放音	
        MoveAudio.PlayOneShot(Clip, fVolume);
        return Clip;
    }

    /// <summary>
    /// Same steps as PlayMove, but the clip goes through HorAudio.
    /// </summary>
    public AudioClip PlayHor(string strName, float fVolume = 1.0f)
    {
        // 音效未打开，不播放
        if (!SoundManager.Instance.bTurnOnSoundEffect)
            return null;

        // 载入音频资源
        AudioClip Clip = SoundManager.Instance.LoadAudioEftRes(strName);
        if (Clip == null)
            return null;

        // 放音	
        HorAudio.PlayOneShot(Clip, fVolume);
        return Clip;
    }

    /// <summary>
    /// Same steps as PlayMove, but the clip goes through VerAudio.
    /// </summary>
    public AudioClip PlayVer(string strName, float fVolume = 1.0f)
    {
        // 音效未打开，不播放
        if (!SoundManager.Instance.bTurnOnSoundEffect)
            return null;

        // 载入音频资源
        AudioClip Clip = SoundManager.Instance.LoadAudioEftRes(strName);
        if (Clip == null)
            return null;

        // 放音	
        VerAudio.PlayOneShot(Clip, fVolume);
        return Clip;
    }

    /// <summary>
    /// A Command runs on the server's instance of this object, so it reads the vertical value held
    /// there, not the caller's. It then makes every client set the animation state.
    /// </summary>
    [Command]
    void CmdTandMove()
    {
        if (vertical != 0)
        {
            RpcPlayTandMove();
        }
        else
        {
            RpcPlayTandIdle();
        }
    }

    /// <summary>
    /// Runs on each client and sets the moving animation state.
    /// </summary>
    [ClientRpc]
    void RpcPlayTandMove()
    {
        anim.SetInteger("TankState", 1);
    }

    /// <summary>
    /// Runs on each client and sets the idle animation state.
    /// </summary>
    [ClientRpc]
    void RpcPlayTandIdle()
    {
        anim.SetInteger("TankState", 0);
    }
}
