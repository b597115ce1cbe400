/*
 * Shows an edge-of-screen marker for one enemy. Awake sizes a reference rectangle to the screen's
 * aspect and widens it by fixed margins, and Update converts the enemy's world position to UI
 * space each frame. When isShow is set and the enemy lies outside that rectangle, the icon appears
 * at the position clamped inside the screen; the object destroys itself once the target is gone or
 * dead.
 */
using UnityEngine;

public class UIEnemyPositionIcon : MonoBehaviour
{
    private Transform myTransform;
    private Character targetEnemy;
    private UISprite iconSprite;

    private Rect showRect;

    // 해상도중 가장 큰값 1280(WVGA)
    private float width = 1280f;
    // 해상도중 가장 큰값 720(WVGA)
    private float height = 720f;
    private float halfWidth;
    private float halfHeight;
    private float iconOffset = 30;

    public bool isShow { get; set; }
    public bool isEnemyVeiwRect { get; private set; }

    void Awake()
    {
        myTransform = transform;
        iconSprite = GetComponent<UISprite>();
        iconSprite.depth = -50;

        // offset compares the screen aspect with 1280:720; a 2400x1080 screen gives 2.22 / 1.78 =
        // 1.25, so height becomes 576 and width stays 1280, while a narrower screen shrinks width
        // instead.
        float offset = NGUITools.screenSize.x / NGUITools.screenSize.y / (width / height);
        if (offset > 1)
        {
            height = Mathf.RoundToInt(height / offset);
        }
        else
        {
            width = Mathf.RoundToInt(width * offset);
        }

        halfWidth = width / 2;
        halfHeight = height / 2;

        showRect = new Rect(-halfWidth, -halfHeight, width, height);

        // 화면 크기
        showRect.xMin -= 60;
        showRect.xMax += 60;

        // UI 가 가려지는 실제위치
        showRect.yMin -= 130;
        // The test rectangle reaches 60 past the sides and top and 130 below, so the marker
        // appears only once the enemy is beyond those margins.
        showRect.yMax += 60;

        iconSprite.enabled = false;
        isShow = false;
        isEnemyVeiwRect = false;
    }

    public void SetTarget(Character target, string id)
    {
        targetEnemy = target;
    }

    void Update()
    {
        if ((targetEnemy != null) && (!targetEnemy.isDead) && (UICamera.mainCamera != null))
        {
            Vector3 screenPos = NGUIMath.WorldToLocalPoint(targetEnemy.transform.position, Camera.main, UICamera.mainCamera, UICamera.mainCamera.transform);

            isEnemyVeiwRect = showRect.Contains(screenPos);

            // 아이콘이 원하는 화면 밖에 있는 경우 방향을 표시해준다
            if (isShow && UICamera.mainCamera != null)
            {
                iconSprite.enabled = !isEnemyVeiwRect;
                if (iconSprite.enabled)
                {
                    // Clamps inside the screen inset by iconOffset; with halfWidth 640, x stays
                    // between -610 and 610.
                    screenPos.x = Mathf.Clamp(screenPos.x, -halfWidth + iconOffset, halfWidth - iconOffset);
                    screenPos.y = Mathf.Clamp(screenPos.y, -halfHeight + iconOffset, halfHeight - iconOffset);

                    screenPos.z = 0;
                    myTransform.localPosition = screenPos;
                }
            }
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }
}
