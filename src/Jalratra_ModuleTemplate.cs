/*
 * A module with empty overrides of every lifecycle hook, showing how a concrete
 * Jalratra_ModuleMono subclass is laid out.
 */
using UnityEngine;

public class Jalratra_ModuleTemplate : Jalratra_ModuleMono<Jalratra_ModuleTemplate>
{
	public static Jalratra_ModuleTemplate Instance
	{
		get
		{
            // resourcesPath is filled in on first access, and only if it is still unset.
            if (resourcesPath == null)
            {
                resourcesPath = "Template Module";
            }
			return InternalCallInstance;
		}
		
	}

	protected override void Initialize()
	{
		
	}
	
	protected override void Linkage()
	{
		
	}
	
	public override void Setup()
	{
		
	}

	public override void Reset()
	{

	}

	protected override void WindowOnGUI()
	{
		
	}
}
