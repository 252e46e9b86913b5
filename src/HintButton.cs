/*
 * Drives the hint button's look. It shows a fill meter, a hint or skip label, and particles, and
 * it polls the hint mode each frame. In HINT mode the fill comes from the global hint meter. In
 * CANTSKIP mode it comes from the active puzzle's fill factor. In SKIP mode it is drawn full. A
 * press forwards to HintStatus.
 */
using UnityEngine;

public class HintButton : Button3D {
	public SpriteUV m_hintLabel;
	public SpriteUV m_skipLabel;
	public Sprite m_buttonSprite;
	public Sprite m_labelSprite;	
	public ParticleEmitter m_fullParticles;
	public ParticleEmitter m_surfaceParticles;
	public float m_minSurfacePosition;
	public float m_maxSurfacePosition;
	
	public SpriteSequence m_buttonAnimation;
	
	
	HintMode m_mode;
	float m_fullness; 
	
	private void Start() {
		m_fullness = HintStatus.Fullness;
		SetButtonFullness(m_fullness);
	}
	
	protected override void Update() {
		base.Update();
		
		// The label changes only on a mode change, not every frame.
		HintMode thisMode = HintStatus.DetectCurrentMode();
		if(m_mode != thisMode) {
			m_mode = thisMode;
			switch(m_mode) {
				case HintMode.SKIP:
					// In skip mode the meter is drawn full; this also stores 1 in m_fullness, so
					// the SetButtonFullness call after the switch keeps it full.
					SetButtonFullness(1.0f);
					m_labelSprite.SetSpriteUV(m_skipLabel);
					break;
				case HintMode.CANTSKIP:
					m_labelSprite.SetSpriteUV(m_skipLabel);
					break;
				case HintMode.HINT:
					m_labelSprite.SetSpriteUV(m_hintLabel);
					break;
			}
			SetButtonFullness(m_fullness);
		}
		
		// Only changed values are pushed to the sprites, so an unchanged meter costs nothing per
		// frame.
		if(m_mode == HintMode.HINT || m_mode == HintMode.CANTSKIP) {
			if(m_mode == HintMode.HINT) {
				if(m_fullness != HintStatus.Fullness) {
					m_fullness = HintStatus.Fullness;
					SetButtonFullness(m_fullness);
				}
			} else if(Puzzle.m_activePuzzle) {
				float fill = Puzzle.m_activePuzzle.GetHintFillFactor();
				if(m_fullness != fill) {
					m_fullness = fill;
					SetButtonFullness(m_fullness);
				}
			} else {
				Debug.LogError("In ``Can't Skip'' mode, but there is no active puzzle.");
			}
		}
		
		// While the GUI is hidden, both emitters stop and clear. Otherwise, particles over the
		// whole button mark a full meter and surface particles mark a partly filled one.
		if(!GameGUIManager.Visible) {
			m_fullParticles.emit = false;
			m_fullParticles.ClearParticles();
			m_surfaceParticles.emit = false;
			m_surfaceParticles.ClearParticles();
		} else if(m_fullness >= 1.0f) {
			m_fullParticles.emit = true;
			m_surfaceParticles.emit = false;
		} else {
			m_fullParticles.emit = false;
			m_surfaceParticles.emit = true;
		}
	}
	
	/// <summary>
	/// Picks a meter frame by rounding fullness over the frames. It also tints the label from dim
	/// translucent grey at 0 to half-white at 1.
	/// </summary>
	private void SetButtonFullness(float fullness) {
		m_fullness = fullness;
		SpriteUV[] sprites = m_buttonAnimation.sprites;
		if(fullness < 1.0f) {
			Vector3 particlePos = m_surfaceParticles.transform.localPosition;
			// Example: with 11 frames and fullness 0.5, the frame is 5 and rawFrac is (5-1)/10 =
			// 0.4. The surface particles then sit 40% of the way from min to max. Mathf.Lerp
			// clamps t, so a negative rawFrac leaves them at the minimum.
			float rawFrac = (Mathf.Round(fullness * (sprites.Length - 1)) - 1.0f) / (sprites.Length - 1);
			particlePos.y = Mathf.Lerp(m_minSurfacePosition,m_maxSurfacePosition,rawFrac);
			m_surfaceParticles.transform.localPosition = particlePos;
		}
		m_buttonSprite.SetSpriteUV(sprites[Mathf.RoundToInt(fullness * (sprites.Length - 1))]);
		m_labelSprite.renderer.material.color = Color.Lerp(new Color(0.1f,0.1f,0.1f,0.5f), Color.white*0.5f, fullness);
	}
	
	private void OnButtonPressed() {
		HintStatus.PressedHintButton();
	}
	
	/// <summary>
	/// After a scene load, reapplies the label and meter for the mode already held.
	/// </summary>
	private void OnLevelWasLoaded() {
		switch(m_mode) {
			case HintMode.SKIP:
				SetButtonFullness(1.0f);
				m_labelSprite.SetSpriteUV(m_skipLabel);
				break;
			case HintMode.CANTSKIP:
				m_labelSprite.SetSpriteUV(m_skipLabel);
				break;
			case HintMode.HINT:
				m_labelSprite.SetSpriteUV(m_hintLabel);
				break;
		}
		SetButtonFullness(m_fullness);
	}
}
