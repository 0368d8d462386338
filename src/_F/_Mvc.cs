/*
 * A state base that builds its own model, view and controller, each of which subscribes its
 * _OnStart and _OnStop to the state's events. _BaseState's constructor calls the abstract
 * _CreateMVC, and _SwitchState exits the current child before entering the new one. These _State
 * and _View classes live in namespace _F and are distinct from the global classes of the same
 * names.
 */
using System;
using UnityEngine;

namespace _F
{
    public abstract class _BaseState
    {
        public event Action _OnStart;
        public event Action _OnStop;
        
        protected _BaseState _curState;

        protected _BaseModel _model;
        protected _BaseView _view;
        protected _BaseCtrl controller;

        public _BaseState()
        {
            // The override runs before any derived constructor body, so _CreateMVC must not rely
            // on fields set in those bodies.
            _CreateMVC();
        }
        
        protected abstract void _CreateMVC();
        
        public virtual void Enter(){}
        
        public virtual void EnterState(_BaseState state)
        {
            _SwitchState(state);
        }

        public virtual void Exit(){}

        /// <summary>
        /// A null target throws at Enter after the old state has already exited.
        /// </summary>
        protected void _SwitchState(_BaseState target)
        {
            if (_curState != null)
            {
                _curState.Exit();
            }
            _curState = target;
            _curState.Enter();
        }
    }

    public class _MVCBase
    {
        protected _BaseState _state;

        /// <summary>
        /// The private parameterless constructor means every part must be built with a state.
        /// </summary>
        _MVCBase()
        {
        }

        public _MVCBase(_BaseState state)
        {
            _state = state;
            _state._OnStart += _OnStart;
            _state._OnStop += _OnStop;
        }

        public virtual void _OnStart(){}
        public virtual void _OnStop(){}
    }

    public class _BaseModel : _MVCBase
    {
        public _BaseModel(_BaseState state) : base(state)
        {
        }
    }

    public class _BaseView : _MVCBase
    {
        public _BaseView(_BaseState state) : base(state)
        {
        }
    }

    public class _BaseCtrl : _MVCBase
    {
        public _BaseCtrl(_BaseState state) : base(state)
        {
        }
    }

    public class _State : _BaseState
    {
        protected override void _CreateMVC()
        {
            _model = new _Model(this);
            _view = new _View(this);
            controller = new MvcController(this);
        }
    }
    
    public class _Model : _BaseModel
    {
        public _Model(_State state) : base(state)
        {
        }
    }

    public class _View : _BaseView
    {
        public _View(_State state) : base(state)
        {
        }
    }

    public class MvcController : _BaseCtrl
    {
        public MvcController(_State state) : base(state)
        {
        }
    }
}
