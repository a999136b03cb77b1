/*
 * Keeps one player's id, power balls, energy, recovery timestamp, clear flag and total deaths.
 * Setters and add/subtract helpers clamp these into fixed ranges: power balls and deaths at most
 * 9999, energy at most 20, and subtraction stops at 0. InitUserData sets the starting values.
 * CalculateRocoveryTime then uses the stored recovery time to add one energy for each two minutes
 * passed, so recvTime must be set before it is called.
 */
using System;

/// <summary>
/// プレイヤー情報
/// </summary>
public class CommonUserData
{
    private int _userId;                // ユーザーID
    private uint _powerBall;           // 所有しているパワーボール
    private uint _energy;              // エネルギー（一機あたりに使用されるリソース）
    private DateTime _recvTime;         // 回復時間
    private bool _mClearFlg;            // ミッションクリアフラグ
    private uint _totalDeathCount;     // 総死亡数

    public int userId
    {
        get { return _userId; }
        set { _userId = value; }
    }

    public uint powerBall
    {
        get { return _powerBall; }
        set { 
            _powerBall = value;
            if (_powerBall > 9999)
            {
                _powerBall = 9999;
            }
        }
    }

    public void PlusPowerBall(uint ball)
    {
        // Adds first, then clamps. For example, 9990 plus 20 gives 10010, which is stored as 9999.
        _powerBall += ball;
        if (_powerBall > 9999)
        {
            _powerBall = 9999;
        }
    }

    public void SubPowerBall(uint ball)
    {
        // Subtracting more than is held gives 0 instead of wrapping the unsigned value. For
        // example, 5 minus 8 gives 0.
        if (ball > _powerBall)
        {
            _powerBall = 0;
        }
        else
        {
            _powerBall -= ball;
        }
    }

    public uint energy
    {
        get { return _energy; }
        set { 
            _energy = value;
            if (_energy > 20)
            {
                _energy = 20;
            }
        }
    }

    public void PlusEnergy(uint e)
    {
        _energy += e;
        if (_energy > 20)
        {
            _energy = 20;
        }
    }

    public void SubEnergy(uint e)
    {
        if (e > _energy)
        {
            _energy = 0;
        }
        else
        {
            _energy -= e;
        }
    }

    public DateTime recvTime
    {
        get { return _recvTime; }
        set { _recvTime = value; }
    }

    /// <summary>
    /// 回復時間計算
    /// </summary>
    public void CalculateRocoveryTime()
    {
        DateTime nowTime = DateTime.Now;
        TimeSpan recvInterval = new TimeSpan(0, 0, 120);   // 二分

        if (nowTime.CompareTo(new DateTime()) == 0)
        {
            return;
        }

        while(true)
        {
            DateTime tmpTime = _recvTime;

            // エネルギーがMAXだった場合は抜ける
            if (_energy >= 20)
            {
                // At full energy no time is banked. The timestamp moves to now, so the next
                // two-minute interval starts counting from here.
                _recvTime = nowTime;
                break;
            }

            tmpTime = tmpTime + recvInterval;

            // Each whole interval already passed adds one energy and moves the timestamp forward
            // by exactly two minutes, keeping the leftover time. For example, with the last
            // recovery at 10:00 and now at 10:05, energy rises at 10:02 and 10:04. Then 10:06 ends
            // the loop, leaving recvTime at 10:04.
            if (nowTime > tmpTime)
            {
                ++_energy;
                _recvTime = tmpTime;
            }

            if (tmpTime >= nowTime)
            {
                break;
            }
        }
    }

    public bool mClearFlg
    {
        get { return _mClearFlg; }
        set { _mClearFlg = value; }
    }

    public uint totalDeathCount
    {
        get { return _totalDeathCount; }
        set { _totalDeathCount = value; }
    }

    public void PlusTotalDeath(uint d)
    {
        _totalDeathCount += d;
        if (_totalDeathCount > 9999)
        {
            _totalDeathCount = 9999;
        }
    }

    public void InitUserData(int uId)
    {
        _userId = uId;
        _energy = 20;
        _powerBall = 0;
        _recvTime = DateTime.Now;
        _mClearFlg = false;
        _totalDeathCount = 0;
    }
}
