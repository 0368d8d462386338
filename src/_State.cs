/*
 * Nestable state: Enter marks it running, raises _OnStart, then enters the current child. Exit
 * reverses this, exiting the child before raising _OnStop.
 */
using System;
using UnityEngine;

public class _State 
{
    public bool _isRunning;

    public event Action _OnStart;
    public event Action _OnStop;

    /// <summary>
    /// Kept after Exit, so entering again re-enters the same child.
    /// </summary>
    protected _State _curState;
    
    public virtual void Enter()
    {
        _isRunning = true;
        Tools.DoAction(_OnStart);
        if (_curState != null)
        {
            _curState.Enter();
        }
    }
    
    public virtual void Exit()
    {
        if (_curState != null)
        {
            _curState.Exit();
        }
        Tools.DoAction(_OnStop);
        _isRunning = false;
    }

    protected void _SwitchState(_State target)
    {
        if (_curState != null)
        {
            _curState.Exit();
        }
        _curState = target;
        _curState.Enter();
    }
}
