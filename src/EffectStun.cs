/*
 * Keeps the enemy's animation stopped and its state set to stunned every frame until the base
 * timer ends, then restores the enemy's previous state.
 */
using UnityEngine;

public class EffectStun : Effect {

	void Awake() {
		m_type = EType.Stun;
	}

	void OnEnable() {
		base.OnEnable();
	}

	void Update () {
		base.Update();
		if ( m_enemy == null ) { return; }

        m_enemy.AnimationController.StopAnimation();
        m_enemy.SetState(AIStatesContainer.GetInstance().StateStuned);
	}

	protected override void EffectEnd() {
		base.EffectEnd();
		m_enemy.GoToPreviousState();
	}
}
