/*
 * Shows the health gauge only while the gameplay state is Playing, and while enabled copies the
 * energy ratio into it each frame. Start subscribes to the restart and state change callbacks and
 * then applies the current state once. Turning this component off stops Update.
 */
using UnityEngine;

public class UISync_EnergyBar : MonoBehaviour {
	private KnightGameplay00 gameplay;
	public G_HealthGaugeBar healthGaugeBar;

	void Start () {
		this.gameplay = KnightGameplay00.Instance;
		gameplay.restartCallback += delegate() { healthGaugeBar.Reset(); };
		gameplay.changeStateCallback += delegate(int index) {
			// Entering Playing resets and shows the bar. Any other state hides it and disables the
			// component.
			if(index == (int)KnightGameplay00.GameState.Playing) {
				healthGaugeBar.Reset();
				healthGaugeBar.Show();

				this.enabled = true;
			} else {
				healthGaugeBar.Hide();
				this.enabled = false;
			}
		};

		if(gameplay.gameState == KnightGameplay00.GameState.Playing) {
				healthGaugeBar.Reset();
				healthGaugeBar.Show();

				this.enabled = true;
		} else {
			healthGaugeBar.Hide();
			this.enabled = false;
		}
	}

	void Update() {
		healthGaugeBar.SetPercent(gameplay.energyGauge.GetEnergyRatio());
	}
}
