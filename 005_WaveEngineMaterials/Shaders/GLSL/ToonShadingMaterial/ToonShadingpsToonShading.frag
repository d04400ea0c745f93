precision mediump float;

uniform sampler2D Texture1;
uniform vec4 Parameters[3];
#define EyePosition Parameters[0].xyz
#define EdgeThreshold Parameters[0].w
#define DiffuseColor Parameters[1].xyzw
#define LightDirection Parameters[2].xyz

varying vec3 vPosition;
varying vec3 vNormal;

void main()
{
    vec4 color = DiffuseColor;
    vec3 normal = normalize(vNormal);
    vec3 toEye = normalize(EyePosition - vPosition);
    float lambert = max(dot(normal, -normalize(LightDirection)), 0.0);
    color.rgb *= texture2D(Texture1, vec2(lambert, 0.5)).rgb;
    if (dot(normal, toEye) < EdgeThreshold)
    {
        color.rgb = vec3(0.0);
    }

    gl_FragColor = color;
}
