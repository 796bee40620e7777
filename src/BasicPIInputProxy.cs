/*
 * Initialize runs the subclass Init once. Each frame the subclass Tick runs only while IsReady
 * holds, and CheckInputAndDo invokes an action whenever the input service reports its button down.
 */
using TellaDor.Services;
using System;
using Zenject;

public abstract class BasicPIInputProxy : ITickable, IInitializable
{
	[Inject]
	private IInputService inputService;

	public void Initialize()
	{
		Init();
	}

	protected abstract void Init();

	void ITickable.Tick()
	{
		if (IsReady())
		{
			Tick();
		}
	}

	protected abstract bool IsReady();

	protected void CheckInputAndDo(int actionId, Action actionToDo)
	{
		if (inputService.GetButtonDown(actionId))
		{
			actionToDo();
		}
	}

	protected abstract void Tick();
}
