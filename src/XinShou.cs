using UnityEngine;
using System.Collections;

/// <summary>
/// Runs a scripted tutorial as a singleton reached through the static xin: Reset sets up the board
/// and starts the HuaDongYanShi coroutine, which waits on the static step flags before moving to
/// each next stage.
/// </summary>
public class XinShou : MonoBehaviour 
{
	public GameObject JieShuo;
	public GameObject TiShi;
	public GameObject ChuiZi;
	public GameObject ZhaDan;
	public GameObject BianHuan;
	public GameObject BaoHu;
	public GameObject ZanTing;
	public Anim ChuShou;
	public TextMesh TM;

	/// <summary>
	/// XS is true while the tutorial runs and is cleared by Remove; XS1, XS2 and XS3 each hold one
	/// guided step open, and nothing in this class sets them false, so each step only ends when
	/// they are cleared elsewhere.
	/// </summary>
	public static bool XS;
	public static bool XS1 = true;
	public static bool XS2 = true;
	public static bool XS3 = true;
	public static XinShou xin;

	void Awake()
	{
		// Reset reads xin, so this object must have woken at least once before Reset is called, or
		// xin is null.
		xin = this;
	}

	void Start()
	{

	}

	void Update()
	{
	}



	//引导开始,重启游戏
	public static void Reset()
	{
		// Clears the board before the scripted tiles are placed, so the layout below starts from
		// an empty grid.
		Control.GameReset();
		
		XS = true;
		XS1 = true;
		XS2 = true;
		XS3 = true;
		// Remove deactivates this object at the end of each run, so it is switched back on before
		// a new run starts.
		xin.gameObject.SetActive(true);
		TIMER.Do(xin.HuaDongYanShi());
	}

	//新手奖励引导动画
	IEnumerator HuaDongYanShi()
	{
		//取消无关界面
		TiShi.SetActive(false);
		ChuiZi.SetActive(false);
		ZhaDan.SetActive(false);
		BianHuan.SetActive(false);
		ZanTing.SetActive(false);

		//动画等待GameObject,禁止交互
		GameObject wait = new GameObject();

		// Each cell is first coloured with Fill and then placed with Insert, giving a fixed
		// starting layout and three fixed plans.
		Grid.Grids[7,3].Fill(Global.HexColor.Green);
		Grid.Grids[7,3].Insert();
		Grid.Grids[7,5].Fill(Global.HexColor.Green);
		Grid.Grids[7,5].Insert();
		Grid.Grids[7,11].Fill(Global.HexColor.Red);
		Grid.Grids[7,11].Insert();
		Grid.Grids[7,13].Fill(Global.HexColor.Red);
		Grid.Grids[7,13].Insert();
		Plan.Plans[0].SetPlan(20);
		Plan.Plans[1].SetPlan(10);
		Plan.Plans[2].SetPlan(22);
		Grid.Grids[0,4].Fill(Global.HexColor.Green);
		Grid.Grids[0,4].Insert();
		Grid.Grids[0,8].Fill(Global.HexColor.Red);
		Grid.Grids[0,8].Insert();
		Grid.Grids[0,12].Fill(Global.HexColor.Green);
		Grid.Grids[0,12].Insert();
		Grid.Grids[1,3].Fill(Global.HexColor.Red);
		Grid.Grids[1,3].Insert();
		Grid.Grids[1,7].Fill(Global.HexColor.Green);
		Grid.Grids[1,7].Insert();
		Grid.Grids[1,9].Fill(Global.HexColor.Green);
		Grid.Grids[1,9].Insert();
		Grid.Grids[1,13].Fill(Global.HexColor.Red);
		Grid.Grids[1,13].Insert();
		Grid.Grids[2,6].Fill(Global.HexColor.Blue);
		Grid.Grids[2,6].Insert();
		Grid.Grids[2,8].Fill(Global.HexColor.Red);
		Grid.Grids[2,8].Insert();
		Grid.Grids[2,10].Fill(Global.HexColor.Blue);
		Grid.Grids[2,10].Insert();
		Grid.Grids[3,1].Fill(Global.HexColor.Blue);
		Grid.Grids[3,1].Insert();
		Grid.Grids[3,3].Fill(Global.HexColor.Blue);
		Grid.Grids[3,3].Insert();
		Grid.Grids[3,13].Fill(Global.HexColor.Blue);
		Grid.Grids[3,13].Insert();
		Grid.Grids[3,15].Fill(Global.HexColor.Blue);
		Grid.Grids[3,15].Insert();

		//禁用全部格子,只解锁引导用到的格子
		foreach(Grid g in Grid.Grids) if(g != null) g.Disable();
		// Every cell was just disabled, so only row 7 from column 3 to 13 and cells (6,8) and
		// (8,10) take input during the first step.
		Grid.Grids[7,3].Enable();
		Grid.Grids[7,5].Enable();
		Grid.Grids[7,7].Enable();
		Grid.Grids[7,9].Enable();
		Grid.Grids[7,11].Enable();
		Grid.Grids[7,13].Enable();
		Grid.Grids[6,8].Enable();
		Grid.Grids[8,10].Enable();

		// The SystemLanguage enum names for Chinese all start with "Chinese", so this one check
		// covers both the simplified and traditional settings.
		if(!Application.systemLanguage.ToString().StartsWith("Chinese")){TM.text = "Slide to the grid..";}
		else{TM.text = "滑动方块至格子中..";}

		//动画引导玩家把方块拖至格子中
		ChuShou.startPosition = Vector3.left * 200 + Vector3.down * 510;
		while(true)
		{
			// The flag is checked once per hint cycle, a 0.9 s move plus a 0.3 s pause, so the
			// step can end up to about 1.2 s after XS1 is cleared.
			if(!XS1) break;
			else
			{
				yield return TIMER.Wait(ChuShou.MoveTo(
					Vector3.down * 195 + Vector3.forward * JieShuo.transform.position.z, 0.9f),wait);		
				yield return new WaitForSeconds(0.3f);
			}
		}

		//激活保护罩按钮，打开道具框
		BaoHu.SetActive(true);

		if(!Application.systemLanguage.ToString().StartsWith("Chinese")){TM.text = "Slide to the grid..";}
		else{TM.text = "滑动道具至格子中..";}

		//动画引导玩家把保护道具拖至保护框中
		yield return TIMER.Wait(JieShuo.AddComponent<Anim>().MoveTo(Vector3.down * 200 + 
			Vector3.forward * JieShuo.transform.position.z, 0.9f),wait);


		//解锁全部格子
		// Unlocks every disabled cell before the hammer step so the hammer can target any tile.
		foreach(Grid g in Grid.Grids) if(g != null && !g.enable) g.Enable();

		ChuiZi.SetActive(true);

		//动画引导玩家,把锤子拖至格子中
		ChuShou.startPosition = Vector3.up * 400 + Vector3.right * 100;
		while(true)
		{
			if(!XS2) break;
			else
			{
				yield return TIMER.Wait(ChuShou.MoveTo(
					Vector3.up * 195 + Vector3.forward * JieShuo.transform.position.z, 0.9f),wait);		
				yield return new WaitForSeconds(0.3f);
			}
		}

		ZhaDan.SetActive(true);

		//动画引导玩家,把炸弹拖至格子中
		ChuShou.startPosition = Vector3.up * 400 + Vector3.right * 200;
		while(true)
		{
			if(!XS3) break;
			else
			{
				yield return TIMER.Wait(ChuShou.MoveTo(
					Vector3.up * 195 + Vector3.forward * JieShuo.transform.position.z, 0.9f),wait);		
				yield return new WaitForSeconds(0.3f);
			}
		}

		// The protect board is shown under the closing message and hidden one second after that
		// message's animation ends.
		Control.Instance.ProtectBoard.SetActive(true);

		//鼓励玩家开始新游戏,动画引导退出
		if(!Application.systemLanguage.ToString().StartsWith("Chinese")){TM.text = "Nice,Start New Game~";}
		else{TM.text = "漂亮,开始新游戏吧~";}

		ChuShou.startPosition = Vector3.down * 200;
		yield return TIMER.Wait(JieShuo.AddComponent<Anim>().MoveTo(
			Vector3.forward * transform.position.z, 0.9f), wait);

		yield return new WaitForSeconds(1);
		Control.Instance.ProtectBoard.SetActive(false);

		//清除等待,恢复交互
		Destroy(wait);


		//引导移除相关动画设置
		Remove();

		//重置游戏控制信息
		Control.GameReset();

		//打开所有无关界面
		TiShi.SetActive(true);
		BianHuan.SetActive(true);
		ZanTing.SetActive(true);
		BaoHu.SetActive(false);
		yield break;
	}


	//移除引导相关动画，标记引导完成
	void Remove()
	{
		// Clearing XS and deactivating the object marks the tutorial as done; a later Reset turns
		// both back on.
		XS = false;
		this.gameObject.SetActive(false);
	}
}
