using UnityEngine;

public class JoystickController : MonoBehaviour {
    public UIJoystick moveJoystick;                                                         // 전후좌우 이동 조작
    public UIJoystick directionJoystick;                                                    // 바라보는 방향 회전 조작
    public string targetTagName;                                                            // 자동 공격 사냥감 태그 이름

    private Transform cameraTransform;                                                      // 카메라 Transform
    private PlayerCharacter playerCharacter;                                                // 조작 대상
    private PlayerController playerController;                                              // 조작 대상의 컴포넌트
    private Vector3 initOffsetToPlayer;                                                     // 플레이어와의 카메라 거리(초기상태)
    private Vector3 cameraMoveVelocity = Vector3.zero;				                        // 이동이 부드러워지도록 가감속도 값
    private Vector3 cameraRotateVelocity = Vector3.zero;

    private static JoystickController _instance;
    /// <summary>
    /// Finds the first JoystickController in the scene on first access and caches it.
    /// </summary>
    public static JoystickController Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<JoystickController>();
            }
            return _instance;
        }
    }
    public bool isAttack { get; set; }

    private Vector3 standardRotate;
    private Vector3 limitRotate;

    private float standardDistance;
    public bool isPause { get; set; }

    void Start() {
        isAttack = false;
        Transform playerTransform = playerController.transform;
        cameraTransform = Camera.main.transform;
        // The offset is captured once. The camera then follows the player keeping this offset plus
        // the aim adjustment.
        initOffsetToPlayer = cameraTransform.position - playerTransform.position;

        limitRotate = standardRotate = cameraTransform.eulerAngles;
        limitRotate.x = 75;

        Vector3 pos1 = playerTransform.position;
        pos1.y = 0;
        Vector3 pos2 = cameraTransform.position;
        pos2.y = 0;
        // Distance on the ground plane only, e.g. player (0,0,0) and camera (0,10,-8) give 8.
        standardDistance = (pos1 - pos2).magnitude;
    }

    void Update() {
        // 조작할 캐릭터가 없다면 리턴
        if (playerController == null) return;

        // 공격 방향. 캐릭터가 공격하는 방향
        Vector3 direction = new Vector3(directionJoystick.Position.x, 0, directionJoystick.Position.y);
        // 이동 방향. 캐릭터가 이동하는 방향
        Vector3 movement = new Vector3(moveJoystick.Position.x, 0, moveJoystick.Position.y);
        // Any deflection of the aim stick counts as an attack request.
        isAttack = direction != Vector3.zero;

        // 카메라가 바라보는 방향으로 조정(카메라는 캐릭터 바로 뒤에 붙어 있기때문에 카메라를 기준으로 계산하여 플레이어가 보는 시점을 만들어낸다)
        Vector3 cameraDirection = cameraTransform.TransformDirection(new Vector3(direction.x, 0, direction.z > 0 ? direction.z * 3.5f : direction.z));
        cameraDirection *= 2f;
        cameraDirection.y = 0;
        direction = cameraTransform.TransformDirection(direction);
        direction.y = 0;
        // Only the heading is kept; a zero vector stays zero.
        direction.Normalize();
        movement = cameraTransform.TransformDirection(movement);
        movement.y = 0;
        movement.Normalize();

        // 움직임 입력 힘
        float speed = moveJoystick.Position.magnitude;

        // 조이스틱 조작, 조이스틱 말고도 다른 입력을 받는 곳읜 여러개 일수 있기 때문에 
        // JoystickController를 그부분을 컨트롤하는 방법으로 만들면 된다.
        // 조이스틱은 UI계열이며 UI에 들어있는 메시지는 비동기식이다.
        if (playerCharacter.isDead == true) {
            // 죽어있는 상태일때는 이동과 회전 속력을 모두 0으로 만들어 컨트롤 불가 상태로 만든다.
            movement = Vector3.zero;
            direction = Vector3.zero;
            speed = 0;
            isAttack = false;
        }

        // While paused the controller gets no input, but the camera still follows.
        if (isPause == false) {
            playerController.Move(movement, speed);
            playerController.Direction(direction);
            // The controller can refuse the attack, and its answer replaces the request.
            isAttack = playerController.Attack(isAttack);
        }

        CameraUpdate(cameraDirection);
    }

    void CameraUpdate(Vector3 cameraAdjustmentVector) {
        Vector3 targetPos = playerController.transform.position + initOffsetToPlayer + cameraAdjustmentVector;
        // Smoothing time of 0.2 s, so the camera trails the player.
        cameraTransform.position = Vector3.SmoothDamp(cameraTransform.position, targetPos, ref cameraMoveVelocity, 0.2f);
    }
    public void SetPlayer(PlayerCharacter player) {
        // Null is ignored. The previous player is sent zero input first so it does not keep moving
        // or attacking after the switch.
        if (player != null) {
            if (playerCharacter != null) {
                isAttack = false;
                playerController.Move(Vector3.zero, 0);
                playerController.Direction(Vector3.zero);
                playerController.Attack(isAttack);
            }
            playerCharacter = player;
            playerController = player.GetComponent<PlayerController>();
        }
    }
}
